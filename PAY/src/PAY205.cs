/*
 * Reads a fixed-width media file named post0002.dat from a chosen folder. It pairs each summary
 * record (lines starting with "1") with the detail records (lines starting with "2") that follow
 * it, and shows in a grid whether the summary's record count and amount equal the details' totals.
 * The folder box is pre-filled once from the static DefaultPath. Button_Click then hands the full
 * path to CheckFile, whose DataTable becomes the grid's source.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PAY.Library;

namespace PAY
{
    /// <summary>
    /// PAY205 媒體檔案總數核對
    /// </summary>
    public class PAY205 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private TextBox txtFileName;
        private Button btnBrowse;
        private Button btnSave;
        private Button btnExit;
        private DataGridView dg1;
        private FolderBrowserDialog folderBrowserDialog1;

        //預設的媒體檔案資料夾(由 PAY204 傳入)
        private static string priDefaultPath = "";

        public PAY205()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so the value is shared by every PAY205 instance. It must be set before a form's
        /// Load runs to take effect.
        /// </summary>
        public static string DefaultPath
        {
            get { return priDefaultPath; }
            set { priDefaultPath = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY205));
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtFileName = new TextBox();
            this.btnBrowse = new Button();
            this.btnSave = new Button();
            this.btnExit = new Button();
            this.dg1 = new DataGridView();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dg1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top;
            this.label1.Font = new Font("新細明體", 16F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = Color.Navy;
            this.label1.Location = new Point(0, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(620, 31);
            this.label1.Text = "媒體檔案總數核對";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.ForeColor = Color.Navy;
            this.label2.Location = new Point(20, 74);
            this.label2.Name = "label2";
            this.label2.Text = "檔案位置：";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = AnchorStyles.Top;
            this.txtFileName.ForeColor = Color.Navy;
            this.txtFileName.Location = new Point(95, 70);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new Size(400, 22);
            this.txtFileName.TabIndex = 10;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = AnchorStyles.Top;
            this.btnBrowse.BackColor = Color.FromArgb(235, 255, 255);
            this.btnBrowse.Location = new Point(505, 69);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(75, 23);
            this.btnBrowse.TabIndex = 20;
            this.btnBrowse.Text = "瀏覽";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new EventHandler(this.Button_Click);
            // 
            // dg1
            // 
            this.dg1.AllowUserToAddRows = false;
            this.dg1.AllowUserToDeleteRows = false;
            this.dg1.Anchor = AnchorStyles.Top;
            this.dg1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg1.Location = new Point(20, 105);
            this.dg1.Name = "dg1";
            this.dg1.ReadOnly = true;
            this.dg1.Size = new Size(580, 150);
            this.dg1.TabStop = false;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top;
            this.btnSave.BackColor = Color.FromArgb(235, 255, 255);
            this.btnSave.Location = new Point(230, 270);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 50;
            this.btnSave.Text = "確定";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new EventHandler(this.Button_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = AnchorStyles.Top;
            this.btnExit.BackColor = Color.FromArgb(235, 255, 255);
            this.btnExit.Location = new Point(315, 270);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(75, 23);
            this.btnExit.TabIndex = 51;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new EventHandler(this.Button_Click);
            // 
            // PAY205
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(251, 255, 255);
            this.ClientSize = new Size(620, 310);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.txtFileName, this.btnBrowse, this.dg1, this.btnSave, this.btnExit });
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PAY205";
            this.Text = "媒體檔案總數核對";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.PAY205_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void PAY205_Load(object sender, EventArgs e)
        {
            // The folder handed on by PAY204 is used once and then cleared.
            txtFileName.Text = DefaultPath;
            DefaultPath = "";
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Cases match the control's Name string, so renaming a button in the designer leaves
            // its click doing nothing, since there is no default case.
            switch (((Button)sender).Name)
            {
                case "btnBrowse":
                    if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                        txtFileName.Text = folderBrowserDialog1.SelectedPath;
                    break;
                case "btnSave":
                    // The file name is fixed: only the folder comes from the text box.
                    string strFileName = PAY_LIB.AddSlash(txtFileName.Text) + "post0002.dat";
                    // An empty box is rejected on its own, whatever the combined path would
                    // resolve to.
                    if (txtFileName.Text == "" || !File.Exists(strFileName))
                    {
                        PAY_LIB.ShowMessage("找不到媒體檔案 " + strFileName);
                        PAY_LIB.SetFocus(txtFileName);
                        break;
                    }
                    // Exceptions from CheckFile are not caught here, for example a line too short
                    // for the fixed positions or a non-numeric field.
                    dg1.DataSource = CheckFile(strFileName);
                    break;
                case "btnExit":
                    Close();
                    break;
            }
        }

        /// <summary>
        /// 每個合計資料(1)與其下明細資料(2)的筆數、金額核對，位置依 PAY204 的 120 碼格式
        /// </summary>
        private DataTable CheckFile(string strFileName)
        {
            DataTable dt = new DataTable("Table1");
            dt.Columns.Add("種類");
            dt.Columns.Add("合計筆數", typeof(long));
            dt.Columns.Add("合計金額", typeof(long));
            dt.Columns.Add("明細筆數", typeof(long));
            dt.Columns.Add("明細金額", typeof(long));
            dt.Columns.Add("核對結果");

            // Holds the summary row that detail lines are added to. Detail lines before the first
            // summary line are skipped because dr is still null.
            DataRow dr = null;
            foreach (string strLine in File.ReadAllLines(strFileName))
            {
                if (strLine.StartsWith("1"))
                {
                    dr = dt.NewRow();
                    // A single character at position 108 decides the kind: "H" maps to 存簿 and any
                    // other value, including a space, maps to 劃撥.
                    dr["種類"] = strLine.Substring(108, 1) == "H" ? "存簿" : "劃撥";
                    dr["合計筆數"] = long.Parse(strLine.Substring(69, 10));
                    dr["合計金額"] = long.Parse(strLine.Substring(53, 14));
                    dr["明細筆數"] = 0L;
                    dr["明細金額"] = 0L;
                    // The row is in the table at once. Later detail lines update it through the
                    // same dr reference.
                    dt.Rows.Add(dr);
                }
                else if (strLine.StartsWith("2") && dr != null)
                {
                    dr["明細筆數"] = (long)dr["明細筆數"] + 1;
                    // Example: a summary with count 3 and amount 1500, followed by three detail
                    // lines of 500 each, ends with 3 and 1500 here.
                    dr["明細金額"] = (long)dr["明細金額"] + long.Parse(strLine.Substring(41, 12));
                }
            }

            // The verdict is set only after the whole file is read, because a group's details are
            // complete only when the next summary or the end is reached.
            foreach (DataRow row in dt.Rows)
            {
                bool isMatch = (long)row["合計筆數"] == (long)row["明細筆數"] && (long)row["合計金額"] == (long)row["明細金額"];
                row["核對結果"] = isMatch ? "相符" : "不符";
            }
            return dt;
        }
    }
}
