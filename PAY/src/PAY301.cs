/*
 * Builds a customer report selected either by a customer-number range or by a cutoff on the stored
 * TIME value, then shows it through PAY30100 or prints it. The two radio buttons choose which
 * inputs are enabled, and one validation routine guards both Preview and Print. Preview passes the
 * chosen values to PAY30100 through its static fields. Print builds a three-slot key array, runs
 * GetRptData and binds the returned DataSet to a PAY301R01 report. The shared PAY002.Win301 flag
 * is cleared whenever the form closes.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using PELDERIX.Library.DataAccess;
using PELDERIX.Library.ToolKit;
using PAY.Library;

namespace PAY {
    public class PAY301 : Form {
        private System.ComponentModel.IContainer components = null;
        private ComboBox cmbMonth;
        private RadioButton rb2;
        private Label label4;
        private RadioButton rb1;
        private ComboBox cmbCustNoE;
        private Button btnExit;
        private Label label3;
        private Button btnPrint;
        private ComboBox cmbCustNoS;
        private Button btnPreview;
        private Label label2;
        private Label label1;
        /// <summary>
        /// Passed to PAY_LIB.SetPrint when printing, so the print settings come from this dialog.
        /// </summary>
        private PrintDialog printDialog1;

        public PAY301() {
            this.InitializeComponent();
        }

        private void PAY301_Load(object sender, EventArgs e) {
            // Setting this fires rb1_CheckedChanged, which enables the customer boxes and disables
            // the cutoff box at startup.
            this.rb1.Checked = true;
            // The start and end boxes are filled separately, so each keeps its own list and
            // selected index.
            PAY_LIB.GetAllUsers(this.cmbCustNoS);
            PAY_LIB.GetAllUsers(this.cmbCustNoE);
            PAY_LIB.GetAllLimitTime(this.cmbMonth);
        }

        private void PAY301_FormClosed(object sender, FormClosedEventArgs e) {
            // The flag is cleared on every close path, including the window's close box, not only
            // through btnExit.
            PAY002.Win301 = false;
        }

        private void Button_Click(object sender, EventArgs e) {
            // Handlers are chosen by control Name, so renaming a button in the designer silently
            // disables it here.
            switch (((Button) sender).Name) {
                case "btnPreview":
                    this.Cursor = Cursors.WaitCursor;
                    if (this.btnPreviewClicking()) {
                        this.btnPreviewClick();
                    }
                    this.Cursor = Cursors.Default;
                    break;
                case "btnPrint":
                    this.Cursor = Cursors.WaitCursor;
                    // Printing goes through the same validation as preview.
                    if (this.btnPreviewClicking()) {
                        this.btnPrintClick();
                    }
                    this.Cursor = Cursors.Default;
                    break;
                case "btnExit":
                    PAY002.Win301 = false;
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// All problems are collected into one newline-separated message, and focus goes to the
        /// first control that failed.
        /// </summary>
        private bool btnPreviewClicking() {
            // The separator stays empty until the first problem is found, so the message never
            // begins with a newline.
            string message = "";
            string separator = "";
            // Held as an object because PAY_LIB.SetFocus takes it as is. Each check sets it only
            // while it is still null.
            object reFocus = null;
            if (this.rb1.Checked) {
                if (this.cmbCustNoS.Text == "") {
                    message = message + separator + "起始客戶編號不可為空白";
                    separator = "\n";
                    if (reFocus == null) {
                        reFocus = this.cmbCustNoS;
                    }
                }
                if (this.cmbCustNoE.Text == "") {
                    message = message + separator + "終止客戶編號不可為空白";
                    separator = "\n";
                    if (reFocus == null) {
                        reFocus = this.cmbCustNoE;
                    }
                }
                if (this.cmbCustNoS.Text != "" && this.cmbCustNoE.Text != "") {
                    // Only the first element returned by GetCustomerNameValue is compared, not the
                    // full combo text.
                    string custNoS = PAY_LIB.GetCustomerNameValue(this.cmbCustNoS.Text)[0];
                    string custNoE = PAY_LIB.GetCustomerNameValue(this.cmbCustNoE.Text)[0];
                    // This is a string comparison, not a numeric one. For example, "10" sorts
                    // before "9", so a start of "10" with an end of "9" passes.
                    if (custNoS.CompareTo(custNoE) > 0) {
                        message = message + separator + "起始客戶編號不可大於終止客戶編號";
                        separator = "\n";
                        if (reFocus == null) {
                            reFocus = this.cmbCustNoE;
                        }
                    }
                }
            } else if (this.cmbMonth.Text == "") {
                message = message + separator + "有效期限不可為空白";
                separator = "\n";
                if (reFocus == null) {
                    reFocus = this.cmbMonth;
                }
            }
            // For example, with rb1 checked and both boxes empty, the message has two lines and
            // focus goes to the start box.
            if (message != "") {
                PAY_LIB.ShowMessage(message);
                PAY_LIB.SetFocus(reFocus);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the static fields for the selected mode are assigned before the dialog opens.
        /// </summary>
        private void btnPreviewClick() {
            PAY30100 frmPAY30100 = new PAY30100();
            if (this.rb1.Checked) {
                PAY30100.CUSTNO_S = PAY_LIB.GetCustomerNameValue(this.cmbCustNoS.Text)[0];
                PAY30100.CUSTNO_E = PAY_LIB.GetCustomerNameValue(this.cmbCustNoE.Text)[0];
            } else {
                PAY30100.MONTH = this.cmbMonth.Text.Replace("//", "");
            }
            // ShowDialog blocks until PAY30100 closes. A form shown modally is not disposed on
            // close, so it is disposed explicitly.
            frmPAY30100.ShowDialog();
            frmPAY30100.Dispose();
        }

        private void btnPrintClick() {
            // These lookups run in both modes, but their results are used only when rb1 is
            // checked.
            string custNoS = PAY_LIB.GetCustomerNameValue(this.cmbCustNoS.Text)[0];
            string custNoE = PAY_LIB.GetCustomerNameValue(this.cmbCustNoE.Text)[0];
            // CheckStartEnd returns the range, and its first two elements become the BETWEEN
            // bounds.
            string[] range = PAY_LIB.CheckStartEnd(custNoS, custNoE);
            // Slots 0 and 1 hold the customer range and slot 2 holds the cutoff. An empty slot
            // drops its filter, so all three empty selects every customer.
            string[] keys = new string[]{"", "", ""};
            if (this.rb1.Checked) {
                keys[0] = range[0];
                keys[1] = range[1];
            } else {
                keys[2] = this.cmbMonth.Text.Replace("//", "");
            }
            DataSet rptData = this.GetRptData(keys);
            PAY301R01 report = new PAY301R01();
            report.SetDataSource(rptData);
            // The report is printed through printDialog1 and then disposed here, after SetPrint
            // returns.
            PAY_LIB.SetPrint(this.printDialog1, report, 1);
            report.Dispose();
        }

        /// <summary>
        /// This handler and rb2_CheckedChanged set opposite enabled states, so one set of inputs is
        /// editable and the other is locked.
        /// </summary>
        private void rb1_CheckedChanged(object sender, EventArgs e) {
            this.cmbCustNoS.Enabled = true;
            this.cmbCustNoE.Enabled = true;
            this.cmbMonth.Enabled = false;
        }

        private void rb2_CheckedChanged(object sender, EventArgs e) {
            this.cmbCustNoS.Enabled = false;
            this.cmbCustNoE.Enabled = false;
            this.cmbMonth.Enabled = true;
        }

        private void cmbCustNoS_Leave(object sender, EventArgs e) {
            // The end number is filled in only when the start passes CheckUserContains and the end
            // is still empty, so a value the user typed is never overwritten.
            if (PAY_LIB.CheckUserContains(this.cmbCustNoS) && this.cmbCustNoE.Text == "") {
                this.cmbCustNoE.Text = this.cmbCustNoS.Text;
            }
        }

        /// <summary>
        /// The result of CheckUserContains is not used here, because nothing else depends on the
        /// end box.
        /// </summary>
        private void cmbCustNoE_Leave(object sender, EventArgs e) {
            PAY_LIB.CheckUserContains(this.cmbCustNoE);
        }

        private void cmbCustNoS_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.cmbCustNoE.Text == "") {
                this.cmbCustNoE.Text = this.cmbCustNoS.Text;
                // The index is copied too, so the end box points at the same list item and not
                // just the same text.
                this.cmbCustNoE.SelectedIndex = this.cmbCustNoS.SelectedIndex;
            }
        }

        private void cmbMonth_KeyPress(object sender, KeyPressEventArgs e) {
            // This works together with MaxLength 5 on cmbMonth to limit what can be typed.
            PAY_LIB.InputNumberOnly(sender, e);
        }

        private void cmbMonth_Leave(object sender, EventArgs e) {
            PAY_LIB.CheckMonthContains(this.cmbMonth);
        }

        public DataSet GetRptData(string[] argKey) {
            // After the first filter it switches to "AND ", so a second filter joins the first
            // instead of starting another WHERE.
            string conjunction = "WHERE ";
            ArrayList parameters = new ArrayList();
            // CASE and TIME are bracketed because they are SQL reserved words. Rows with CASE =
            // 'P' show the account office and number joined by " / ", and every other row shows
            // GIRONO.
            string sql = "SELECT CUSTNO, CUSTNAME, IDNO, IIF([CASE]='P', '存簿', '劃撥') AS CASENAME, IIF([CASE]='P', ACCTOFF + ' / ' + ACCTNO, GIRONO) AS ACCTNO, [TIME], ADDRESS, TELNO FROM [CUSTOMER] ";
            if (argKey[0] != "") {
                sql = sql + conjunction + "CUSTNO BETWEEN @CUSTNO1 AND @CUSTNO2 ";
                conjunction = "AND ";
                // OLE DB binds parameters by position, not by name, so they must be added in the
                // same order as their placeholders in the SQL.
                parameters.Add(new OleDbParameter("@CUSTNO1", argKey[0]));
                parameters.Add(new OleDbParameter("@CUSTNO2", argKey[1]));
            }
            if (argKey[2] != "") {
                // The cutoff is inclusive and compares the raw stored TIME value, because the
                // display formatting happens only after the query.
                sql = sql + conjunction + "[TIME] <= @MONTH ";
                conjunction = "AND ";
                parameters.Add(new OleDbParameter("@MONTH", argKey[2]));
            }
            // ORDER BY is appended last so that it follows any WHERE clauses built above.
            sql += "ORDER BY CUSTNO ";
            // RunSQL takes a typed array, so the ArrayList is copied into one whose order matches
            // the placeholders.
            OleDbParameter[] paramArray = new OleDbParameter[parameters.Count];
            parameters.CopyTo(paramArray, 0);
            DataAccessBase dataAccessBase = new DataAccessBase();
            DataTable dataTable = dataAccessBase.RunSQL(sql, "RptTable1", paramArray);
            for (int i = 0; i < dataTable.Rows.Count; i++) {
                // TIME is rewritten for display here, after filtering, so the report shows
                // formatted dates.
                dataTable.Rows[i]["TIME"] = PAY_LIB.SetDateFormat(dataTable.Rows[i]["TIME"].ToString());
            }
            // SetDataSource in btnPrintClick takes this DataSet, which holds the single formatted
            // table.
            return new DataSet {
                Tables = {
                    dataTable
                }
            };
        }

        protected override void Dispose(bool disposing) {
            // components is created only when the designer adds container-owned components, so it
            // may be null.
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is designer layout code. The three buttons share Button_Click, which is why that
        /// handler switches on Name. rb1 and rb2 both have TabIndex 10, and the form opens
        /// maximized with a fixed border.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY301));
            this.cmbMonth = new ComboBox();
            this.rb2 = new RadioButton();
            this.label4 = new Label();
            this.rb1 = new RadioButton();
            this.cmbCustNoE = new ComboBox();
            this.btnExit = new Button();
            this.label3 = new Label();
            this.btnPrint = new Button();
            this.cmbCustNoS = new ComboBox();
            this.btnPreview = new Button();
            this.label2 = new Label();
            this.label1 = new Label();
            this.printDialog1 = new PrintDialog();
            base.SuspendLayout();
            this.cmbMonth.Anchor = AnchorStyles.Top;
            this.cmbMonth.ForeColor = System.Drawing.Color.Navy;
            this.cmbMonth.FormattingEnabled = true;
            this.cmbMonth.Location = new System.Drawing.Point(212, 244);
            this.cmbMonth.MaxLength = 5;
            this.cmbMonth.Name = "cmbMonth";
            this.cmbMonth.Size = new System.Drawing.Size(120, 20);
            this.cmbMonth.TabIndex = 20;
            this.cmbMonth.Leave += new EventHandler(this.cmbMonth_Leave);
            this.cmbMonth.KeyPress += new KeyPressEventHandler(this.cmbMonth_KeyPress);
            this.rb2.Anchor = AnchorStyles.Top;
            this.rb2.AutoSize = true;
            this.rb2.ForeColor = System.Drawing.Color.Navy;
            this.rb2.Location = new System.Drawing.Point(27, 210);
            this.rb2.Name = "rb2";
            this.rb2.Size = new System.Drawing.Size(83, 16);
            this.rb2.TabIndex = 10;
            this.rb2.TabStop = true;
            this.rb2.Text = "依指定日期";
            this.rb2.UseVisualStyleBackColor = true;
            this.rb2.CheckedChanged += new EventHandler(this.rb2_CheckedChanged);
            this.label4.Anchor = AnchorStyles.Top;
            this.label4.ForeColor = System.Drawing.Color.Navy;
            this.label4.Location = new System.Drawing.Point(106, 244);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 23);
            this.label4.TabIndex = 21;
            this.label4.Text = "有效期限以前：";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rb1.Anchor = AnchorStyles.Top;
            this.rb1.AutoSize = true;
            this.rb1.ForeColor = System.Drawing.Color.Navy;
            this.rb1.Location = new System.Drawing.Point(27, 90);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(83, 16);
            this.rb1.TabIndex = 10;
            this.rb1.TabStop = true;
            this.rb1.Text = "依客戶編號";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new EventHandler(this.rb1_CheckedChanged);
            this.cmbCustNoE.Anchor = AnchorStyles.Top;
            this.cmbCustNoE.ForeColor = System.Drawing.Color.Navy;
            this.cmbCustNoE.FormattingEnabled = true;
            this.cmbCustNoE.Location = new System.Drawing.Point(212, 155);
            this.cmbCustNoE.Name = "cmbCustNoE";
            this.cmbCustNoE.Size = new System.Drawing.Size(200, 20);
            this.cmbCustNoE.TabIndex = 21;
            this.cmbCustNoE.Leave += new EventHandler(this.cmbCustNoE_Leave);
            this.btnExit.Anchor = AnchorStyles.Top;
            this.btnExit.BackColor = System.Drawing.Color.FromArgb(235, 255, 255);
            this.btnExit.Location = new System.Drawing.Point(264, 293);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 42;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new EventHandler(this.Button_Click);
            this.label3.Anchor = AnchorStyles.Top;
            this.label3.ForeColor = System.Drawing.Color.Navy;
            this.label3.Location = new System.Drawing.Point(106, 155);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 23);
            this.label3.TabIndex = 19;
            this.label3.Text = "終止客戶編號：";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.Anchor = AnchorStyles.Top;
            this.btnPrint.BackColor = System.Drawing.Color.FromArgb(235, 255, 255);
            this.btnPrint.Location = new System.Drawing.Point(183, 293);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 41;
            this.btnPrint.Text = "列印";
            this.btnPrint.UseVisualStyleBackColor = false;
            this.btnPrint.Click += new EventHandler(this.Button_Click);
            this.cmbCustNoS.Anchor = AnchorStyles.Top;
            this.cmbCustNoS.ForeColor = System.Drawing.Color.Navy;
            this.cmbCustNoS.FormattingEnabled = true;
            this.cmbCustNoS.Location = new System.Drawing.Point(212, 127);
            this.cmbCustNoS.Name = "cmbCustNoS";
            this.cmbCustNoS.Size = new System.Drawing.Size(200, 20);
            this.cmbCustNoS.TabIndex = 20;
            this.cmbCustNoS.SelectedIndexChanged += new EventHandler(this.cmbCustNoS_SelectedIndexChanged);
            this.cmbCustNoS.Leave += new EventHandler(this.cmbCustNoS_Leave);
            this.btnPreview.Anchor = AnchorStyles.Top;
            this.btnPreview.BackColor = System.Drawing.Color.FromArgb(235, 255, 255);
            this.btnPreview.Location = new System.Drawing.Point(102, 293);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 23);
            this.btnPreview.TabIndex = 40;
            this.btnPreview.Text = "預覽";
            this.btnPreview.UseVisualStyleBackColor = false;
            this.btnPreview.Click += new EventHandler(this.Button_Click);
            this.label2.Anchor = AnchorStyles.Top;
            this.label2.ForeColor = System.Drawing.Color.Navy;
            this.label2.Location = new System.Drawing.Point(106, 125);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 18;
            this.label2.Text = "起始客戶編號：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label1.Anchor = AnchorStyles.Top;
            this.label1.Font = new System.Drawing.Font("新細明體", 16f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 136);
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(0, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(448, 23);
            this.label1.TabIndex = 23;
            this.label1.Text = "客戶基本資料列印";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.printDialog1.UseEXDialog = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(251, 255, 255);
            base.ClientSize = new System.Drawing.Size(445, 338);
            base.Controls.Add(this.cmbMonth);
            base.Controls.Add(this.rb2);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.rb1);
            base.Controls.Add(this.cmbCustNoE);
            base.Controls.Add(this.btnExit);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.btnPrint);
            base.Controls.Add(this.cmbCustNoS);
            base.Controls.Add(this.btnPreview);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.Fixed3D;
            base.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            base.Name = "PAY301";
            this.Text = "客戶基本資料列印作業";
            base.WindowState = FormWindowState.Maximized;
            base.Load += new EventHandler(this.PAY301_Load);
            base.FormClosed += new FormClosedEventHandler(this.PAY301_FormClosed);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
