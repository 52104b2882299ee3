/*
 * Shows the outcome of an import in a fixed-size dialog. The caller fills the public properties
 * before the form is shown: a title, the success and failure totals, and up to six error kinds,
 * each with a message, a count and a block of content. The Load handler then turns these into the
 * heading and the read-only text box. Only the confirm button closes the form.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PAY
{
    /// <summary>
    /// 匯入結果(成功、失敗筆數與各類錯誤)
    /// </summary>
    public class ErrMsgForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private TextBox txtMessage;
        private Button btnExit;

        /// <summary>
        /// Prefixed to the heading at load, so a title of X gives the label "X 匯入結果". A null title
        /// leaves a leading space before the fixed text.
        /// </summary>
        public string TITLE { get; set; }
        public int SUCCESS_COUNT { get; set; }
        public int ERROR_COUNT { get; set; }
        public string TYPE1_MSG { get; set; }
        public int TYPE1_COUNT { get; set; }
        public string TYPE1_CONTENT { get; set; }
        public string TYPE2_MSG { get; set; }
        public int TYPE2_COUNT { get; set; }
        public string TYPE2_CONTENT { get; set; }
        public string TYPE3_MSG { get; set; }
        public int TYPE3_COUNT { get; set; }
        public string TYPE3_CONTENT { get; set; }
        public string TYPE4_MSG { get; set; }
        public int TYPE4_COUNT { get; set; }
        public string TYPE4_CONTENT { get; set; }
        public string TYPE5_MSG { get; set; }
        public int TYPE5_COUNT { get; set; }
        public string TYPE5_CONTENT { get; set; }
        public string TYPE6_MSG { get; set; }
        public int TYPE6_COUNT { get; set; }
        public string TYPE6_CONTENT { get; set; }

        public ErrMsgForm()
        {
            InitializeComponent();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrMsgForm));
            this.label1 = new Label();
            this.txtMessage = new TextBox();
            this.btnExit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("新細明體", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = Color.Navy;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(460, 24);
            this.label1.Text = "匯入結果";
            // 
            // txtMessage
            // 
            this.txtMessage.ForeColor = Color.Navy;
            this.txtMessage.Location = new Point(12, 40);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = ScrollBars.Vertical;
            this.txtMessage.Size = new Size(460, 260);
            this.txtMessage.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.BackColor = Color.FromArgb(235, 255, 255);
            this.btnExit.Location = new Point(205, 312);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(75, 23);
            this.btnExit.TabIndex = 10;
            this.btnExit.Text = "確定";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new EventHandler(this.Button_Click);
            // 
            // ErrMsgForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(251, 255, 255);
            this.ClientSize = new Size(484, 347);
            this.Controls.AddRange(new Control[] { this.label1, this.txtMessage, this.btnExit });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ErrMsgForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "匯入結果";
            this.Load += new EventHandler(this.ErrMsgForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ErrMsgForm_Load(object sender, EventArgs e)
        {
            label1.Text = TITLE + " 匯入結果";
            StringBuilder sbMessage = new StringBuilder();
            sbMessage.Append("成功：" + SUCCESS_COUNT + " 筆\r\n");
            sbMessage.Append("失敗：" + ERROR_COUNT + " 筆\r\n");

            // Only the kinds of error that occurred are listed, each with its customer numbers.
            string[] msgs = { TYPE1_MSG, TYPE2_MSG, TYPE3_MSG, TYPE4_MSG, TYPE5_MSG, TYPE6_MSG };
            // The three arrays are parallel: index i holds error kind i+1's message, count and
            // content.
            int[] counts = { TYPE1_COUNT, TYPE2_COUNT, TYPE3_COUNT, TYPE4_COUNT, TYPE5_COUNT, TYPE6_COUNT };
            string[] contents = { TYPE1_CONTENT, TYPE2_CONTENT, TYPE3_CONTENT, TYPE4_CONTENT, TYPE5_CONTENT, TYPE6_CONTENT };
            for (int i = 0; i < msgs.Length; i++)
            {
                if (counts[i] > 0)
                {
                    // Example: TYPE2_MSG "M", TYPE2_COUNT 3 and content "C" add a blank line, then
                    // the line "M：3 筆", then "C".
                    sbMessage.Append("\r\n" + msgs[i] + "：" + counts[i] + " 筆\r\n" + contents[i] + "\r\n");
                }
            }
            txtMessage.Text = sbMessage.ToString();
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Dispatch is by control Name, so renaming the button would stop it from closing the
            // form.
            switch (((Button)sender).Name)
            {
                case "btnExit":
                    this.Close();
                    break;
            }
        }
    }
}
