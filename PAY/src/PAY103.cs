/*
 * Maintains the ITEM table of payment item codes and names through a Windows Forms screen with
 * three tabs (add, modify, delete) that share one confirm button. Button_Click reads the selected
 * tab index, runs that tab's validation method and then its database write. After each successful
 * write, the form refreshes both combo boxes through PAY_LIB.GetAllItem, rebinds the grid to every
 * ITEM row and clears all inputs. Closing the form sets PAY002.Win103 back to false.
 */
using System.Drawing;
using System.Windows.Forms;
using PAY.Library;

namespace PAY
{
public class PAY103 : Form
{
    private System.ComponentModel.IContainer components = null;
    private Label label1;
    /// <summary>
    /// Code box for the add tab: MaxLength caps it at 4 characters, and its KeyPress handler
    /// filters and upper-cases each typed key.
    /// </summary>
    private TextBox txtItem_N;
    private TextBox txtItName_N;
    private Label label6;
    private Label label7;
    private TextBox txtItName_M;
    private ComboBox cmbItem_M;
    private Label label5;
    private Label label4;
    private TabPage tabPage1;
    private TabControl tabControl1;
    private TabPage tabPage2;
    private TabPage tabPage3;
    private Label label2;
    private Label label3;
    private ComboBox cmbItem_D;
    private TextBox txtItName_D;
    private Button btnSave;
    private DataGridView dg1;
    private Button btnExit;
    private Button btnClean;
    /// <summary>
    /// Bound to the ITEM column by DataPropertyName, so it fills when GetItemData assigns a
    /// DataTable that has that column name.
    /// </summary>
    private DataGridViewTextBoxColumn 付款代號;
    private DataGridViewTextBoxColumn 付款項目名稱;

    /// <summary>
    /// Disposes the designer container only when called from Dispose() and only if one was created,
    /// then lets the base Form release its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The order in which tabPage1, tabPage2 and tabPage3 are added sets their
    /// indexes 0, 1 and 2, and Button_Click uses those indexes to pick add, modify or delete, so
    /// reordering the pages changes what the confirm button does.
    /// </summary>
    private void InitializeComponent()
    {
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY103));
        this.label1 = new Label();
        this.txtItem_N = new TextBox();
        this.txtItName_N = new TextBox();
        this.label6 = new Label();
        this.label7 = new Label();
        this.txtItName_M = new TextBox();
        this.cmbItem_M = new ComboBox();
        this.label5 = new Label();
        this.label4 = new Label();
        this.tabPage1 = new TabPage();
        this.tabControl1 = new TabControl();
        this.tabPage2 = new TabPage();
        this.tabPage3 = new TabPage();
        this.label2 = new Label();
        this.label3 = new Label();
        this.cmbItem_D = new ComboBox();
        this.txtItName_D = new TextBox();
        this.btnSave = new Button();
        this.dg1 = new DataGridView();
        this.付款代號 = new DataGridViewTextBoxColumn();
        this.付款項目名稱 = new DataGridViewTextBoxColumn();
        this.btnExit = new Button();
        this.btnClean = new Button();
        this.tabPage1.SuspendLayout();
        this.tabControl1.SuspendLayout();
        this.tabPage2.SuspendLayout();
        this.tabPage3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dg1)).BeginInit();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Anchor = AnchorStyles.Top;
        this.label1.Font = new Font("新細明體", 16F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(136)));
        this.label1.ForeColor = Color.Navy;
        this.label1.Location = new Point(0, 27);
        this.label1.Name = "label1";
        this.label1.Size = new Size(617, 31);
        this.label1.TabIndex = 157;
        this.label1.Text = "付款項目資料設定";
        this.label1.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // txtItem_N
        // 
        this.txtItem_N.ForeColor = Color.Navy;
        this.txtItem_N.Location = new Point(107, 24);
        this.txtItem_N.MaxLength = 4;
        this.txtItem_N.Name = "txtItem_N";
        this.txtItem_N.Size = new Size(148, 22);
        this.txtItem_N.TabIndex = 10;
        this.txtItem_N.KeyPress += new KeyPressEventHandler(this.txtItem_N_KeyPress);
        // 
        // txtItName_N
        // 
        this.txtItName_N.ForeColor = Color.Navy;
        this.txtItName_N.Location = new Point(107, 62);
        this.txtItName_N.MaxLength = 20;
        this.txtItName_N.Name = "txtItName_N";
        this.txtItName_N.Size = new Size(148, 22);
        this.txtItName_N.TabIndex = 15;
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label6.ForeColor = Color.Navy;
        this.label6.Location = new Point(12, 65);
        this.label6.Name = "label6";
        this.label6.Size = new Size(89, 12);
        this.label6.TabIndex = 145;
        this.label6.Text = "付款項目名稱：";
        this.label6.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label7.ForeColor = Color.Navy;
        this.label7.Location = new Point(12, 27);
        this.label7.Name = "label7";
        this.label7.Size = new Size(89, 12);
        this.label7.TabIndex = 144;
        this.label7.Text = "付款項目代號：";
        this.label7.TextAlign = ContentAlignment.MiddleRight;
        // 
        // txtItName_M
        // 
        this.txtItName_M.ForeColor = Color.Navy;
        this.txtItName_M.Location = new Point(107, 62);
        this.txtItName_M.MaxLength = 20;
        this.txtItName_M.Name = "txtItName_M";
        this.txtItName_M.Size = new Size(148, 22);
        this.txtItName_M.TabIndex = 20;
        // 
        // cmbItem_M
        // 
        this.cmbItem_M.ForeColor = Color.Navy;
        this.cmbItem_M.FormattingEnabled = true;
        this.cmbItem_M.Location = new Point(107, 24);
        this.cmbItem_M.Name = "cmbItem_M";
        this.cmbItem_M.Size = new Size(148, 20);
        this.cmbItem_M.TabIndex = 10;
        this.cmbItem_M.SelectedIndexChanged += new System.EventHandler(this.cmbItem_M_SelectedIndexChanged);
        this.cmbItem_M.Leave += new System.EventHandler(this.cmbItem_M_Leave);
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label5.ForeColor = Color.Navy;
        this.label5.Location = new Point(12, 27);
        this.label5.Name = "label5";
        this.label5.Size = new Size(89, 12);
        this.label5.TabIndex = 140;
        this.label5.Text = "付款項目代號：";
        this.label5.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label4.ForeColor = Color.Navy;
        this.label4.Location = new Point(12, 65);
        this.label4.Name = "label4";
        this.label4.Size = new Size(89, 12);
        this.label4.TabIndex = 141;
        this.label4.Text = "付款項目名稱：";
        this.label4.TextAlign = ContentAlignment.MiddleRight;
        // 
        // tabPage1
        // 
        this.tabPage1.BackColor = Color.FromArgb(251, 255, 255);
        this.tabPage1.Controls.Add(this.txtItem_N);
        this.tabPage1.Controls.Add(this.txtItName_N);
        this.tabPage1.Controls.Add(this.label6);
        this.tabPage1.Controls.Add(this.label7);
        this.tabPage1.Location = new Point(4, 21);
        this.tabPage1.Name = "tabPage1";
        this.tabPage1.Padding = new Padding(3);
        this.tabPage1.Size = new Size(275, 111);
        this.tabPage1.TabIndex = 0;
        this.tabPage1.Text = "新增";
        // 
        // tabControl1
        // 
        this.tabControl1.Anchor = AnchorStyles.Top;
        this.tabControl1.Controls.Add(this.tabPage1);
        this.tabControl1.Controls.Add(this.tabPage2);
        this.tabControl1.Controls.Add(this.tabPage3);
        this.tabControl1.Location = new Point(27, 83);
        this.tabControl1.Name = "tabControl1";
        this.tabControl1.SelectedIndex = 0;
        this.tabControl1.Size = new Size(283, 136);
        this.tabControl1.TabIndex = 161;
        this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
        // 
        // tabPage2
        // 
        this.tabPage2.BackColor = Color.FromArgb(251, 255, 255);
        this.tabPage2.Controls.Add(this.txtItName_M);
        this.tabPage2.Controls.Add(this.cmbItem_M);
        this.tabPage2.Controls.Add(this.label4);
        this.tabPage2.Controls.Add(this.label5);
        this.tabPage2.Location = new Point(4, 21);
        this.tabPage2.Name = "tabPage2";
        this.tabPage2.Padding = new Padding(3);
        this.tabPage2.Size = new Size(275, 111);
        this.tabPage2.TabIndex = 1;
        this.tabPage2.Text = "修改";
        // 
        // tabPage3
        // 
        this.tabPage3.BackColor = Color.FromArgb(251, 255, 255);
        this.tabPage3.Controls.Add(this.label2);
        this.tabPage3.Controls.Add(this.label3);
        this.tabPage3.Controls.Add(this.cmbItem_D);
        this.tabPage3.Controls.Add(this.txtItName_D);
        this.tabPage3.Location = new Point(4, 21);
        this.tabPage3.Name = "tabPage3";
        this.tabPage3.Size = new Size(275, 111);
        this.tabPage3.TabIndex = 2;
        this.tabPage3.Text = "刪除";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label2.ForeColor = Color.Navy;
        this.label2.Location = new Point(12, 27);
        this.label2.Name = "label2";
        this.label2.Size = new Size(89, 12);
        this.label2.TabIndex = 136;
        this.label2.Text = "付款項目代號：";
        this.label2.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.label3.ForeColor = Color.Navy;
        this.label3.Location = new Point(12, 65);
        this.label3.Name = "label3";
        this.label3.Size = new Size(89, 12);
        this.label3.TabIndex = 137;
        this.label3.Text = "付款項目名稱：";
        this.label3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // cmbItem_D
        // 
        this.cmbItem_D.ForeColor = Color.Navy;
        this.cmbItem_D.FormattingEnabled = true;
        this.cmbItem_D.Location = new Point(107, 24);
        this.cmbItem_D.Name = "cmbItem_D";
        this.cmbItem_D.Size = new Size(148, 20);
        this.cmbItem_D.TabIndex = 10;
        this.cmbItem_D.SelectedIndexChanged += new System.EventHandler(this.cmbItem_D_SelectedIndexChanged);
        this.cmbItem_D.Leave += new System.EventHandler(this.cmbItem_D_Leave);
        // 
        // txtItName_D
        // 
        this.txtItName_D.Enabled = false;
        this.txtItName_D.Location = new Point(107, 62);
        this.txtItName_D.MaxLength = 20;
        this.txtItName_D.Name = "txtItName_D";
        this.txtItName_D.Size = new Size(148, 22);
        this.txtItName_D.TabIndex = 35;
        // 
        // btnSave
        // 
        this.btnSave.Anchor = AnchorStyles.Top;
        this.btnSave.BackColor = Color.FromArgb(235, 255, 255);
        this.btnSave.Location = new Point(49, 240);
        this.btnSave.Name = "btnSave";
        this.btnSave.Size = new Size(75, 23);
        this.btnSave.TabIndex = 50;
        this.btnSave.Text = "確定";
        this.btnSave.UseVisualStyleBackColor = false;
        this.btnSave.Click += new System.EventHandler(this.Button_Click);
        // 
        // dg1
        // 
        this.dg1.AllowUserToAddRows = false;
        this.dg1.AllowUserToDeleteRows = false;
        this.dg1.Anchor = AnchorStyles.Top;
        this.dg1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dg1.Columns.AddRange(new DataGridViewColumn[] {
            this.付款代號,
            this.付款項目名稱});
        this.dg1.Location = new Point(316, 83);
        this.dg1.Name = "dg1";
        this.dg1.ReadOnly = true;
        this.dg1.RowTemplate.Height = 24;
        this.dg1.Size = new Size(290, 218);
        this.dg1.TabIndex = 0;
        this.dg1.TabStop = false;
        // 
        // 付款代號
        // 
        this.付款代號.DataPropertyName = "ITEM";
        dataGridViewCellStyle1.SelectionBackColor = Color.Transparent;
        dataGridViewCellStyle1.SelectionForeColor = Color.Black;
        this.付款代號.DefaultCellStyle = dataGridViewCellStyle1;
        this.付款代號.HeaderText = "付款代號";
        this.付款代號.Name = "付款代號";
        this.付款代號.ReadOnly = true;
        this.付款代號.Width = 80;
        // 
        // 付款項目名稱
        // 
        this.付款項目名稱.DataPropertyName = "ITNAME";
        dataGridViewCellStyle2.SelectionBackColor = Color.Transparent;
        dataGridViewCellStyle2.SelectionForeColor = Color.Black;
        this.付款項目名稱.DefaultCellStyle = dataGridViewCellStyle2;
        this.付款項目名稱.HeaderText = "付款項目名稱";
        this.付款項目名稱.Name = "付款項目名稱";
        this.付款項目名稱.ReadOnly = true;
        this.付款項目名稱.Width = 150;
        // 
        // btnExit
        // 
        this.btnExit.Anchor = AnchorStyles.Top;
        this.btnExit.BackColor = Color.FromArgb(235, 255, 255);
        this.btnExit.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.btnExit.Location = new Point(211, 240);
        this.btnExit.Name = "btnExit";
        this.btnExit.Size = new Size(75, 23);
        this.btnExit.TabIndex = 52;
        this.btnExit.Text = "離開";
        this.btnExit.UseVisualStyleBackColor = false;
        this.btnExit.Click += new System.EventHandler(this.Button_Click);
        // 
        // btnClean
        // 
        this.btnClean.Anchor = AnchorStyles.Top;
        this.btnClean.BackColor = Color.FromArgb(235, 255, 255);
        this.btnClean.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
        this.btnClean.Location = new Point(130, 240);
        this.btnClean.Name = "btnClean";
        this.btnClean.Size = new Size(75, 23);
        this.btnClean.TabIndex = 51;
        this.btnClean.Text = "取消";
        this.btnClean.UseVisualStyleBackColor = false;
        this.btnClean.Click += new System.EventHandler(this.Button_Click);
        // 
        // PAY103
        // 
        this.AutoScaleDimensions = new SizeF(6F, 12F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.FromArgb(251, 255, 255);
        this.ClientSize = new Size(621, 313);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.tabControl1);
        this.Controls.Add(this.btnSave);
        this.Controls.Add(this.dg1);
        this.Controls.Add(this.btnExit);
        this.Controls.Add(this.btnClean);
        this.FormBorderStyle = FormBorderStyle.Fixed3D;
        this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
        this.Name = "PAY103";
        this.Text = "付款項目資料設定";
        this.WindowState = FormWindowState.Maximized;
        this.Load += new System.EventHandler(this.PAY103_Load);
        this.FormClosed += new FormClosedEventHandler(this.PAY103_FormClosed);
        this.tabPage1.ResumeLayout(false);
        this.tabPage1.PerformLayout();
        this.tabControl1.ResumeLayout(false);
        this.tabPage2.ResumeLayout(false);
        this.tabPage2.PerformLayout();
        this.tabPage3.ResumeLayout(false);
        this.tabPage3.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dg1)).EndInit();
        this.ResumeLayout(false);
    }

    public PAY103()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Fills the modify and delete combo boxes before loading the grid, then focuses the add tab's
    /// code box because tab 0 is selected at start.
    /// </summary>
    private void PAY103_Load(object sender, System.EventArgs e)
    {
        PAY_LIB.GetAllItem(cmbItem_M);
        PAY_LIB.GetAllItem(cmbItem_D);
        GetItemData();
        PAY_LIB.SetFocus(txtItem_N);
    }

    /// <summary>
    /// btnExit sets the same flag before calling Close, and Close raises this event, so the flag is
    /// also reset when the window is closed any other way.
    /// </summary>
    private void PAY103_FormClosed(object sender, FormClosedEventArgs e)
    {
        PAY002.Win103 = false;
    }

    /// <summary>
    /// All three buttons share this handler and are told apart by their Name string. A button whose
    /// Name matches no case falls to default and does nothing.
    /// </summary>
    private void Button_Click(object sender, System.EventArgs e)
    {
        switch (((Button)sender).Name)
        {
            case "btnSave":
                // The validation method runs first. The write method and the wait cursor are used
                // only when it returns true.
                if (tabControl1.SelectedIndex == 0)
                {
                    if (btnNewClicking())
                    {
                        this.Cursor = Cursors.WaitCursor;
                        btnNewClick();
                        this.Cursor = Cursors.Default;
                    }
                }
                else if (tabControl1.SelectedIndex == 1)
                {
                    if (btnModifyClicking())
                    {
                        this.Cursor = Cursors.WaitCursor;
                        btnModifyClick();
                        this.Cursor = Cursors.Default;
                    }
                }
                else if (tabControl1.SelectedIndex == 2)
                {
                    if (btnDeleteClicking())
                    {
                        this.Cursor = Cursors.WaitCursor;
                        btnDeleteClick();
                        this.Cursor = Cursors.Default;
                    }
                }
                break;

            case "btnClean":
                btnCleanClick();
                break;

            case "btnExit":
                PAY002.Win103 = false;
                this.Close();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Collects every problem into one message with "\n" between lines, and focuses only the first
    /// failing control. Example: if both boxes are empty, the message has two lines and focus goes
    /// to txtItem_N.
    /// </summary>
    private bool btnNewClicking()
    {
        string strMsg = "";
        string strChar = "";
        object objSetfocus = null;

        //檢查是否正確輸入
        if (txtItem_N.Text == "")
        {
            strMsg = strMsg + strChar + "付款項目代號不可為空白";
            strChar = "\n";
            if (objSetfocus == null)
                objSetfocus = txtItem_N;
        }

        if ((txtItName_N.Text == ""))
        {
            strMsg = strMsg + strChar + "付款項目名稱不可為空白";
            strChar = "\n";
            if (objSetfocus == null)
                objSetfocus = txtItName_N;
        }
        if (strMsg != "")
        {
            PAY_LIB.ShowMessage(strMsg);
            PAY_LIB.SetFocus(objSetfocus);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same pattern as btnNewClicking, but for the modify tab's combo text and name box.
    /// </summary>
    private bool btnModifyClicking()
    {
        string strMsg = "";
        string strChar = "";
        object objSetfocus = null;

        //檢查是否正確輸入
        if (cmbItem_M.Text == "")
        {
            strMsg = strMsg + strChar + "付款項目代號不可為空白";
            strChar = "\n";
            if (objSetfocus == null)
                objSetfocus = cmbItem_M;
        }

        if ((txtItName_M.Text == ""))
        {
            strMsg = strMsg + strChar + "付款項目名稱不可為空白";
            strChar = "\n";
            if (objSetfocus == null)
                objSetfocus = txtItName_M;
        }
        if (strMsg != "")
        {
            PAY_LIB.ShowMessage(strMsg);
            PAY_LIB.SetFocus(objSetfocus);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Delete needs only the code, since the name box on this tab is disabled and only displays a
    /// value.
    /// </summary>
    private bool btnDeleteClicking()
    {
        string strMsg = "";
        string strChar = "";
        object objSetfocus = null;

        //檢查是否正確輸入
        if (cmbItem_D.Text == "")
        {
            strMsg = strMsg + strChar + "付款項目代號不可為空白";
            strChar = "\n";
            if (objSetfocus == null)
                objSetfocus = cmbItem_D;
        }

        if (strMsg != "")
        {
            PAY_LIB.ShowMessage(strMsg);
            PAY_LIB.SetFocus(objSetfocus);
            return false;
        }
        return true;
    }

    /// <summary>
    /// An existing code asks for confirmation, and declining leaves the data untouched. If the user
    /// accepts, the old row is overwritten by deleting every row with that code and then inserting
    /// a new one, issued as two separate Transaction calls.
    /// </summary>
    private void btnNewClick()
    {
        if (CheckKeyExist() && !PAY_LIB.ConfirmMessage("您輸入的資料已存在，是否要覆蓋?"))
        {
            return;
        }

        // The code is used as typed, but the name is trimmed before it is stored.
        string Item = txtItem_N.Text;
        string ItName = txtItName_N.Text.Trim();

        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();

        string strSQL0 = "DELETE FROM [ITEM] WHERE [ITEM]=@ITEM ";
        System.Data.OleDb.OleDbParameter[] dbPara = {
				new System.Data.OleDb.OleDbParameter("@ITEM",Item)};
        // cnDB.ErrorMsg is checked only after the INSERT call below, so the outcome reported to
        // the user is judged from that point.
        cnDB.Transaction(strSQL0, dbPara, false, "default");

        //SQL 設定
        string strSQL = "INSERT INTO [ITEM] (ITEM, ITNAME) VALUES (@ITEM, @ITNAME) ";
        System.Data.OleDb.OleDbParameter[] dbPara1 = {
				new System.Data.OleDb.OleDbParameter("@ITEM",Item),
				new System.Data.OleDb.OleDbParameter("@ITNAME",ItName)};
        cnDB.Transaction(strSQL, dbPara1, true, "default");

        //更新資料庫
        if (cnDB.ErrorMsg != "")
        {
            PAY_LIB.ShowMessage(MessageBySystem.SaveError, cnDB.ErrorMsg);
        }
        else
        {
            PAY_LIB.ShowMessage(MessageBySystem.SaveSuccess);

            PAY_LIB.GetAllItem(cmbItem_M);
            PAY_LIB.GetAllItem(cmbItem_D);
            GetItemData();

            btnCleanClick();        // 清除
        }
        cnDB = null;
    }

    private void btnModifyClick()
    {
        // The key for the WHERE clause is element 0 of the array that PAY_LIB.GetItemNameValue
        // returns from the combo text.
        string[] itemvalue = PAY_LIB.GetItemNameValue(cmbItem_M.Text);

        string ItName = txtItName_M.Text.Trim();

        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();

        //SQL 設定
        string strSQL = "UPDATE [ITEM] SET ITNAME=@ITNAME WHERE [ITEM]=@ITEM ";
        System.Data.OleDb.OleDbParameter[] dbPara1 = {
				new System.Data.OleDb.OleDbParameter("@ITNAME",ItName),
                new System.Data.OleDb.OleDbParameter("@ITEM", itemvalue[0])};
        cnDB.Transaction(strSQL, dbPara1, true, "default");

        //更新資料庫
        if (cnDB.ErrorMsg != "")
        {
            PAY_LIB.ShowMessage(MessageBySystem.SaveError, cnDB.ErrorMsg);
        }
        else
        {
            PAY_LIB.ShowMessage(MessageBySystem.SaveSuccess);

            PAY_LIB.GetAllItem(cmbItem_M);
            PAY_LIB.GetAllItem(cmbItem_D);
            GetItemData();

            btnCleanClick();        // 清除
        }
        cnDB = null;
    }

    /// <summary>
    /// Removes every ITEM row whose code equals element 0 of the parsed combo text, then refreshes
    /// the lists and clears the inputs just as add and modify do.
    /// </summary>
    private void btnDeleteClick()
    {
        string[] itemvalue = PAY_LIB.GetItemNameValue(cmbItem_D.Text);
        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();
        string strSQL = "DELETE FROM [ITEM] WHERE [ITEM]=@ITEM ";
        System.Data.OleDb.OleDbParameter[] dbPara1 = {
                new System.Data.OleDb.OleDbParameter("@ITEM", itemvalue[0])};
        cnDB.Transaction(strSQL, dbPara1, true, "default");

        //更新資料庫
        if (cnDB.ErrorMsg != "")
        {
            PAY_LIB.ShowMessage(MessageBySystem.DeleteError, cnDB.ErrorMsg);
        }
        else
        {
            PAY_LIB.ShowMessage(MessageBySystem.DeleteSuccess);

            PAY_LIB.GetAllItem(cmbItem_M);
            PAY_LIB.GetAllItem(cmbItem_D);
            GetItemData();

            btnCleanClick();        // 清除
        }
        cnDB = null;
    }

    /// <summary>
    /// Clears the inputs on all three tabs, not just the current one. It runs after each successful
    /// write and on every tab switch, so text typed on one tab is never submitted from another.
    /// </summary>
    private void btnCleanClick()
    {
        txtItem_N.Text = "";
        txtItName_N.Text = "";

        cmbItem_M.Text = "";
        txtItName_M.Text = "";

        cmbItem_D.Text = "";
        txtItName_D.Text = "";
    }

    /// <summary>
    /// Each keystroke first goes through the English-and-digit filter, then through upper-casing.
    /// </summary>
    private void txtItem_N_KeyPress(object sender, KeyPressEventArgs e)
    {
        PAY_LIB.InputEnglishAndNumber(sender, e);
        PAY_LIB.toUpperCase(sender, e);
    }

    /// <summary>
    /// Shows the stored name for the chosen code, or an empty string when GetItemInfo finds no row.
    /// </summary>
    private void cmbItem_M_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        string[] itemvalue = PAY_LIB.GetItemNameValue(cmbItem_M.Text);

        txtItName_M.Text = GetItemInfo(itemvalue[0]);
    }

    private void cmbItem_D_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        string[] itemvalue = PAY_LIB.GetItemNameValue(cmbItem_D.Text);

        txtItName_D.Text = GetItemInfo(itemvalue[0]);
    }

    /// <summary>
    /// 換分頁時
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Switching tabs clears all inputs.
        btnCleanClick();        // 清除
    }

    private void cmbItem_M_Leave(object sender, System.EventArgs e)
    {
        PAY_LIB.CheckItemContains(cmbItem_M);
    }

    private void cmbItem_D_Leave(object sender, System.EventArgs e)
    {
        PAY_LIB.CheckItemContains(cmbItem_D);
    }

    /// <summary>
    /// 檢查付款項目代號是否存在
    /// </summary>
    private bool CheckKeyExist()
    {
        string strItem_N = txtItem_N.Text;

        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();

        //SQL 設定
        string strSQL = "SELECT [ITEM] FROM [ITEM] WHERE [ITEM]=@ITEM ";
        System.Data.OleDb.OleDbParameter[] dbPara = {
            new System.Data.OleDb.OleDbParameter("@ITEM", strItem_N)};
        object outItem;
        cnDB.RunSQL(strSQL, "", dbPara, out outItem);

        if (outItem == null)
        {
            return false;
        }
        if (outItem.ToString().Trim() == "")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds a SQL literal from strItem, treating null as empty and doubling each single quote.
    /// For example, A'B becomes 'A''B'. Returns ITNAME from the first matching row through
    /// PAY_LIB.GetStringValue.
    /// </summary>
    private string GetItemInfo(string strItem)
    {
        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();

        //SQL 設定
        string strSQL = "SELECT * FROM [ITEM] WHERE [ITEM]='" + (strItem ?? "").Replace("'", "''") + "' ";
        System.Data.DataTable RS = cnDB.RunSQL(strSQL, "Table1", "default");
        if (RS.Rows.Count != 0)
        {
            return PAY_LIB.GetStringValue(RS.Rows[0]["ITNAME"]);
        }
        else
        {
            RS = null;
            return "";
        }
    }

    /// <summary>
    /// Binds the grid to all ITEM rows sorted by code. The read-only columns pick up ITEM and
    /// ITNAME by property name.
    /// </summary>
    private void GetItemData()
    {
        //建立連線
        PELDERIX.Library.DataAccess.DataAccessBase cnDB = new PELDERIX.Library.DataAccess.DataAccessBase();

        string strSQL = "SELECT * FROM [ITEM] ORDER BY [ITEM] ";
        System.Data.DataTable RS = cnDB.RunSQL(strSQL, "Table1", "default");
        dg1.DataSource = RS;
    }
}
}
