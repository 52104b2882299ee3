/*
 * Edits the single company record. On load, the first row of COMPANY fills six text boxes. The
 * confirm button writes all six back, trimmed, in one UPDATE and reports the outcome with the
 * shared save messages. SetField lays out each caption-and-box pair from a top offset.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using PELDERIX.Library.DataAccess;
using PAY.Library;

namespace PAY
{
    /// <summary>
    /// PAY101 公司基本資料設定
    /// </summary>
    public class PAY101 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private TextBox txtCompName;
        private TextBox txtChief;
        private TextBox txtStaff;
        private TextBox txtAcctOff;
        private TextBox txtGiroNo;
        private TextBox txtComID;
        private Button btnSave;
        private Button btnExit;

        public PAY101()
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY101));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.txtCompName = new TextBox();
            this.txtChief = new TextBox();
            this.txtStaff = new TextBox();
            this.txtAcctOff = new TextBox();
            this.txtGiroNo = new TextBox();
            this.txtComID = new TextBox();
            this.btnSave = new Button();
            this.btnExit = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("新細明體", 16F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = Color.Navy;
            this.label1.Location = new Point(0, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(360, 31);
            this.label1.Text = "公司基本資料設定";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label2 .. label7, txtCompName .. txtComID
            // 
            this.SetField(this.label2, "公司名稱：", this.txtCompName, "txtCompName", 60, 40, 10);
            this.SetField(this.label3, "主管：", this.txtChief, "txtChief", 90, 10, 11);
            this.SetField(this.label4, "經辦：", this.txtStaff, "txtStaff", 120, 10, 12);
            this.SetField(this.label5, "受託局號：", this.txtAcctOff, "txtAcctOff", 150, 7, 13);
            this.SetField(this.label6, "撥款劃撥帳號：", this.txtGiroNo, "txtGiroNo", 180, 8, 14);
            this.SetField(this.label7, "媒體管制號碼：", this.txtComID, "txtComID", 210, 3, 15);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = Color.FromArgb(235, 255, 255);
            this.btnSave.Location = new Point(100, 250);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 50;
            this.btnSave.Text = "確定";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new EventHandler(this.Button_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = Color.FromArgb(235, 255, 255);
            this.btnExit.Location = new Point(185, 250);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(75, 23);
            this.btnExit.TabIndex = 51;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new EventHandler(this.Button_Click);
            // 
            // PAY101
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(251, 255, 255);
            this.ClientSize = new Size(360, 290);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.label4, this.label5, this.label6, this.label7,
                this.txtCompName, this.txtChief, this.txtStaff, this.txtAcctOff, this.txtGiroNo, this.txtComID, this.btnSave, this.btnExit });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "PAY101";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "公司基本資料設定";
            this.Load += new EventHandler(this.PAY101_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Places a caption at x 20 and its box at x 125 on the same row, with the caption 4 pixels
        /// lower so the texts line up; iTop 60 puts the label at (20, 64) and the box at (125, 60).
        /// MaxLength caps typing: 7 for txtAcctOff and 8 for txtGiroNo, the same lengths
        /// CheckAcctNo and CheckGiroNo test.
        /// </summary>
        private void SetField(Label label, string strCaption, TextBox textBox, string strName, int iTop, int iMaxLength, int iTabIndex)
        {
            label.Font = new Font("新細明體", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            label.ForeColor = Color.Navy;
            label.AutoSize = true;
            label.Location = new Point(20, iTop + 4);
            label.Text = strCaption;
            textBox.ForeColor = Color.Navy;
            textBox.Location = new Point(125, iTop);
            textBox.MaxLength = iMaxLength;
            textBox.Name = strName;
            textBox.Size = new Size(200, 22);
            textBox.TabIndex = iTabIndex;
        }

        private void PAY101_Load(object sender, EventArgs e)
        {
            DataAccessBase access = new DataAccessBase();
            // Reads through the "default" connection.
            DataTable dtCompany = access.RunSQL("SELECT COMPNAME, CHIEF, STAFF, ACCTOFF, GIRONO, COMID FROM COMPANY ", "Table1", "default");
            // With no company row, the boxes stay blank.
            if (dtCompany.Rows.Count == 0)
                return;
            txtCompName.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["COMPNAME"]);
            txtChief.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["CHIEF"]);
            txtStaff.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["STAFF"]);
            txtAcctOff.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["ACCTOFF"]);
            txtGiroNo.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["GIRONO"]);
            txtComID.Text = PAY_LIB.GetStringValue(dtCompany.Rows[0]["COMID"]);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Both buttons share this handler and are told apart by Name.
            switch (((Button)sender).Name)
            {
                case "btnSave":
                    // Shows the wait cursor during the save, which runs on the UI thread.
                    this.Cursor = Cursors.WaitCursor;
                    btnSaveClick();
                    this.Cursor = Cursors.Default;
                    break;
                case "btnExit":
                    this.Close();
                    break;
            }
        }

        private void btnSaveClick()
        {
            //COMPANY 只有一筆資料
            string strSQL = "UPDATE COMPANY SET COMPNAME=@COMPNAME, CHIEF=@CHIEF, STAFF=@STAFF, ACCTOFF=@ACCTOFF, GIRONO=@GIRONO, COMID=@COMID ";
            // OleDb binds parameters by position, so this array must keep the same order as the
            // SET list.
            OleDbParameter[] paras = {
                new OleDbParameter("@COMPNAME", txtCompName.Text.Trim()),
                new OleDbParameter("@CHIEF", txtChief.Text.Trim()),
                new OleDbParameter("@STAFF", txtStaff.Text.Trim()),
                new OleDbParameter("@ACCTOFF", txtAcctOff.Text.Trim()),
                new OleDbParameter("@GIRONO", txtGiroNo.Text.Trim()),
                new OleDbParameter("@COMID", txtComID.Text.Trim())};

            DataAccessBase access = new DataAccessBase();
            access.Transaction(strSQL, paras, true, "default");
            // Success is judged by ErrorMsg being empty after the call; on failure its text is
            // shown as the detail.
            if (access.ErrorMsg != "")
            {
                PAY_LIB.ShowMessage(MessageBySystem.SaveError, access.ErrorMsg);
            }
            else
            {
                PAY_LIB.ShowMessage(MessageBySystem.SaveSuccess);
            }
        }
    }
}
