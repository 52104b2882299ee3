/*
 * Lets the user pick a customer range or all customers and one of three report types, then either
 * opens the PAY30500 preview or prints a Crystal report. Preview passes its choices to PAY30500
 * only through static members, while print reads the returned transfer file named by
 * PAY30500.FileName itself. For printing, GetRptData filters the file's detail lines and joins the
 * kept fields into one delimited string. GenerateRptData then splits that string into RptTable1,
 * which is bound to PAY305R01, PAY305R02 or PAY305R03. Both actions run btnPreviewClicking first,
 * and PAY002.Win305 is cleared on every close.
 */
#region Name Spaces

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Collections.Specialized;
using System.IO;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PELDERIX.Library.DataAccess;

using PAY.Library;

#endregion

namespace PAY
{
	/// <summary>
	/// PAY305 代發結果詳情表
	/// </summary>
	public class PAY305 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        /// <summary>
        /// rbCustNo and rbAll are added to groupBox1, so they are exclusive only with each other.
        /// The three report-type buttons sit on the form itself and form a separate group.
        /// </summary>
        private RadioButton rbCustNo;
        private RadioButton rbAll;
        /// <summary>
        /// rbSuccess, rbFail and rbAdvice map to RptType "1", "2" and "3" in btnPreviewClick, and
        /// to PAY305R01, PAY305R02 and PAY305R03 in btnPrintClick.
        /// </summary>
        private RadioButton rbSuccess;
        private RadioButton rbFail;
        private RadioButton rbAdvice;
        private Button btnExit;
        private Button btnPrint;
        private Button btnPreview;
        private GroupBox groupBox1;
        private ComboBox cmbCustNoE;
        private ComboBox cmbCustNoS;
        /// <summary>
        /// Enabled only while rbFail is checked. Its state reaches the preview as IsShowIdNo and
        /// the fail report as the strIsShowIdNo formula.
        /// </summary>
        private CheckBox cbIdNo;
        /// <summary>
        /// Passed to PAY_LIB.SetPrint for each of the three printed reports.
        /// </summary>
        private PrintDialog printDialog1;

		public PAY305()
		{
			InitializeComponent();
		}

        #region Form Event

        private void PAY305_Load(object sender, EventArgs e)
        {
            // Setting these fires their CheckedChanged handlers. That enables the customer boxes
            // and disables the ID option at start.
            rbCustNo.Checked = true;
            rbSuccess.Checked = true;

            // Both bounds get the same list, so either box can hold any listed entry.
            PAY_LIB.GetOnTheJobUsers(cmbCustNoS);
            PAY_LIB.GetOnTheJobUsers(cmbCustNoE);
        }

        #endregion

        #region Button Event

        private void PAY305_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the flag that PAY002 keeps for this screen, whether the form closes by Exit
            // or by the window's close box.
            PAY002.Win305 = false;
            // The warning appears after the flag is cleared, on every close path. The Exit button
            // also ends up here, because Close raises FormClosed.
            PAY_LIB.ShowMessage("注意!!\n\n離開本作業後回送明細資料將被刪除!\n\n下次請重新執行回送媒體檔案轉入作業");
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Dispatch is by control Name, so renaming a button silently disables it here.
            switch (((Button)sender).Name)
            {
                case "btnPreview":
                    // The cursor is set back to Default after the action, whether or not
                    // validation passed.
                    this.Cursor = Cursors.WaitCursor;

                    if (btnPreviewClicking())
                    {
                        btnPreviewClick();
                    }

                    this.Cursor = Cursors.Default;

                    break;
                case "btnPrint":
                    this.Cursor = Cursors.WaitCursor;

                    // Printing uses the same input check as preview.
                    if (btnPreviewClicking())
                    {
                        btnPrintClick();
                    }

                    this.Cursor = Cursors.Default;

                    break;
                case "btnExit":
                    // Close raises FormClosed, which clears the flag again and shows the deletion
                    // warning.
                    PAY002.Win305 = false;
                    this.Close();

                    break;
            }
        }

        /// <summary>
        /// Returns true when a report may be built, and always does in "all" mode. It checks only
        /// that the boxes are not empty; whether an entry is a listed customer is checked on Leave
        /// by CheckUserContains.
        /// </summary>
        private bool btnPreviewClicking()
        {
            // Messages are collected so that every empty box is reported at once. Focus goes to
            // the first empty box.
            string strAlertMsg = "";
            // Empty until the first message is added, then a newline, so no message starts with a
            // newline. Example: with both boxes empty the result is the start message, a newline,
            // then the end message.
            string strAlertChainStr = "";
            object objFocus = null;
            
            // Bounds are checked only in range mode; the "all" option needs no input.
            if (rbCustNo.Checked)
            {
                // Text is tested rather than SelectedIndex, so an entry typed by hand counts as
                // filled.
                if (cmbCustNoS.Text == "")
                {
                    strAlertMsg = strAlertMsg + strAlertChainStr + "起始客戶編號不可為空白";
                    strAlertChainStr = "\n";

                    if (objFocus == null)
                    {
                        objFocus = cmbCustNoS;
                    }
                }

                if (cmbCustNoE.Text == "")
                {
                    strAlertMsg = strAlertMsg + strAlertChainStr + "終止客戶編號不可為空白";
                    strAlertChainStr = "\n";

                    if (objFocus == null)
                    {
                        objFocus = cmbCustNoE;
                    }
                }
            }

            if (strAlertMsg != "")
            {
                PAY_LIB.ShowMessage(strAlertMsg);
                PAY_LIB.SetFocus(objFocus);
                return false;
            }

            return true;
        }

        private void btnPreviewClick()
        {
            // The preview form reads its options from static PAY30500 members, so they must all be
            // set before ShowDialog.
            PAY30500 frmPAY30500 = new PAY30500();
            
            if (rbCustNo.Checked)
            {
                // Element 0 of GetCustomerNameValue is used as the customer number for the range.
                PAY30500.CustNoS = PAY_LIB.GetCustomerNameValue(cmbCustNoS.Text)[0];
                PAY30500.CustNoE = PAY_LIB.GetCustomerNameValue(cmbCustNoE.Text)[0];
            }
            else
            {
                // Printing all drops the range that an earlier preview left in PAY30500.
                PAY30500.CustNoS = "";
                PAY30500.CustNoE = "";
            }

            // cbIdNo keeps its checked state while disabled, so this follows the box as last set,
            // whatever report type is chosen.
            if (cbIdNo.Checked)
            {
                PAY30500.IsShowIdNo = "1";
            }
            else
            {
                PAY30500.IsShowIdNo = "0";
            }
            
            // Load checks rbSuccess, and a radio button cannot be cleared by clicking it, so one
            // of these branches always sets RptType.
            if (rbSuccess.Checked)
            {
                PAY30500.RptType = "1";
            }
            else if (rbFail.Checked)
            {
                PAY30500.RptType = "2";
            }
            else if (rbAdvice.Checked)
            {
                PAY30500.RptType = "3";
            }

            // ShowDialog blocks until the preview closes. Dispose is then called, because a form
            // shown modally is not disposed when it closes.
            frmPAY30500.ShowDialog();
            frmPAY30500.Dispose();
        }

        /// <summary>
        /// Unlike preview, the range and report type stay in local variables here. Only FileName is
        /// read from PAY30500, and IsShowIdNo is written to it in the fail branch.
        /// </summary>
        private void btnPrintClick()
        {
            // Left empty in "all" mode. GetRptData filters only on the non-empty elements that
            // CheckStartEnd returns for these bounds.
            string strCustNoS = "";
            string strCustNoE = "";
            
            if (rbCustNo.Checked)
            {
                strCustNoS = PAY_LIB.GetCustomerNameValue(cmbCustNoS.Text)[0];
                strCustNoE = PAY_LIB.GetCustomerNameValue(cmbCustNoE.Text)[0];
            }

            // Uses the same mapping as btnPreviewClick, so preview and print choose the same
            // lines.
            string strRptType = "";

            if (rbSuccess.Checked)
            {
                strRptType = "1";
            }
            else if (rbFail.Checked)
            {
                strRptType = "2";
            }
            else if (rbAdvice.Checked)
            {
                strRptType = "3";
            }

            // PAY30500.FileName must already point to the returned transfer file, or the
            // StreamReader throws.
            string[] strRptData = GetRptData(PAY30500.FileName, strCustNoS, strCustNoE, strRptType);

            // This catches the single empty element that GetRptData returns when no line matched.
            if (strRptData[0] == "")
            {
                PAY_LIB.ShowMessage("無符合條件資料");
                return;
            }

            // Each '^'-separated element becomes one row of RptTable1.
            DataSet ds = GenerateRptData(strRptData);
            
            // The report class is chosen from the buttons again rather than from strRptType. Both
            // read the same controls, so they agree.
            if (rbSuccess.Checked)
            {
                PAY305R01 rpt = new PAY305R01();
                // CUSTNO is a string column, so rows sort by text, not by number.
                ds.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
                rpt.SetDataSource(ds.Tables["RptTable1"].DefaultView);
                // rpt is disposed as soon as SetPrint returns, so SetPrint must be finished with
                // the report before it returns.
                PAY_LIB.SetPrint(printDialog1, rpt, 1);
                rpt.Dispose();
            }
            else if (rbFail.Checked)
            {
                PAY305R02 rpt = new PAY305R02();
                ds.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
                rpt.SetDataSource(ds.Tables["RptTable1"].DefaultView);

                // The ID option is passed only to this report; the success and advice reports get
                // no IdNo formula.
                if (cbIdNo.Checked)
                {
                    PAY30500.IsShowIdNo = "1";
                }
                else
                {
                    PAY30500.IsShowIdNo = "0";
                }

                // The value is wrapped in single quotes so the formula reads it as a string
                // literal.
                rpt.DataDefinition.FormulaFields["strIsShowIdNo"].Text = "'" + PAY30500.IsShowIdNo + "'";
                PAY_LIB.SetPrint(printDialog1, rpt, 1);
                rpt.Dispose();
            }
            else if (rbAdvice.Checked)
            {
                PAY305R03 rpt = new PAY305R03();
                ds.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
                rpt.SetDataSource(ds.Tables["RptTable1"].DefaultView);

                // If COMPANY has no row, these formulas get empty strings.
                string[] strCompanyInfo = GetCompanyInfo();
                rpt.DataDefinition.FormulaFields["strCompName"].Text = "'" + strCompanyInfo[0] + "'";
                rpt.DataDefinition.FormulaFields["strChief"].Text = "'" + strCompanyInfo[1] + "'";
                rpt.DataDefinition.FormulaFields["strStaff"].Text = "'" + strCompanyInfo[2] + "'";
                PAY_LIB.SetPrint(printDialog1, rpt, 1);
                rpt.Dispose();
            }

        }

        /// <summary>
        /// Also runs when rbCustNo becomes unchecked, and it does not test Checked. The newly
        /// checked button's handler runs after it and sets the final state. Only Enabled changes,
        /// so text typed before switching to "all" stays in the boxes.
        /// </summary>
        private void rbCustNo_CheckedChanged(object sender, EventArgs e)
        {
            cmbCustNoS.Enabled = true;
            cmbCustNoE.Enabled = true;
        }

        private void rbAll_CheckedChanged(object sender, EventArgs e)
        {
            cmbCustNoS.Enabled = false;
            cmbCustNoE.Enabled = false;            
        }

        private void cmbCustNoS_Leave(object sender, EventArgs e)
        {
            // Copies the start number into an empty end box only when CheckUserContains accepts
            // the start entry.
            if (PAY_LIB.CheckUserContains(cmbCustNoS) && cmbCustNoE.Text == "")
            {
                cmbCustNoE.Text = cmbCustNoS.Text;
            }
        }

        private void cmbCustNoE_Leave(object sender, EventArgs e)
        {
            // No copy follows for the end box, so the result is not used.
            PAY_LIB.CheckUserContains(cmbCustNoE);
        }

        /// <summary>
        /// Picking from the list fills an empty end box at once, without waiting for Leave or a
        /// CheckUserContains test.
        /// </summary>
        private void cmbCustNoS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCustNoE.Text == "")
            {
                cmbCustNoE.Text = cmbCustNoS.Text;
            }
        }

        /// <summary>
        /// Like the range handlers, this also runs on unchecking. Only rbFail's handler enables
        /// cbIdNo, and the handler of the newly checked button runs last.
        /// </summary>
        private void rbSuccess_CheckedChanged(object sender, EventArgs e)
        {
            cbIdNo.Enabled = false;
        }

        private void rbFail_CheckedChanged(object sender, EventArgs e)
        {
            cbIdNo.Enabled = true;
        }

        private void rbAdvice_CheckedChanged(object sender, EventArgs e)
        {
            cbIdNo.Enabled = false;
        }

        #endregion

        #region Method

        /// <summary>
        /// Makes one pass over the file. Detail lines are kept or dropped in this order: status,
        /// known customer, then range. Example: a version 3.0 line has its amount at characters
        /// 41–52 and its account at 27–40, while version 2.0 uses 40–51 and 26–39.
        /// </summary>
        public string[] GetRptData(string strFileName, string strCustNoS, string strCustNoE, string strRptType)
        {
            // Loaded once before the file is read, so every lookup in the loop uses the same
            // snapshot of CUSTOMER.
            ListDictionary ldCustName = GetCustName();
            // Element 0 is the lower bound and element 1 the upper. An empty element turns off
            // that side of the filter.
            string[] strCustNoRange = PAY_LIB.CheckStartEnd(strCustNoS, strCustNoE);
            string strTmp = "";
            string strSep = "";

            // Only records starting with "2" are detail lines. Every detail line must reach offset
            // 108 (109 characters), or Substring throws.
            int iDateLength = -1;
            int iOffset = -1;

            // The using block closes the reader even when a Substring or Parse call throws partway
            // through the file.
            using (StreamReader sr = new StreamReader(strFileName))
            {
                // Peek returns -1 at end of file, which ends the loop.
                while (sr.Peek() >= 0)
                {
                    string strLineData = sr.ReadLine();

                    // Every line, detail or not, needs at least one character, since Substring(0,
                    // 1) throws on an empty line.
                    if (strLineData.Substring(0, 1) != "2")
                    {
                        continue;
                    }
                
                    // The file version is read from the first detail line only, and its offsets are
                    // used for all later lines.
                    if (iDateLength == -1)
                    {
                        string FileVer = PAY_LIB.GetMediaDetailFileVer(strLineData);

                        switch (FileVer)
                        {
                            // Version 3.0 has a 7-digit date and shifts the account and amount fields
                            // one place right; unknown versions use the 2.0 layout.
                            case "2.0":
                                iDateLength = 6;
                                iOffset = 0;
                                break;
                            case "3.0":
                                iDateLength = 7;
                                iOffset = 1;
                                break;
                            default:
                                iDateLength = 6;
                                iOffset = 0;
                                break;
                        }

                    }                

                    // The status and reason offsets (62 and 64) are the same in both layouts.
                    string strStatus = strLineData.Substring(62, 2);

                    if (!IsRptTypeData(strStatus, strRptType))
                    {
                        continue;
                    }

                    //日期格式化
                    string strRECSendDay = PAY_LIB.SetDateFormat(strLineData.Substring(20, iDateLength).PadLeft(7, '0'));

                    //取客戶名稱
                    string strCustNo = strLineData.Substring(74, 16).Trim();

                    // Customers missing from the CUSTOMER table are left out of every report type.
                    if (ldCustName[strCustNo] == null)
                    {
                        continue;
                    }

                    string strReason = strLineData.Substring(64, 10);

                    //過濾客戶編號           
                    if (strCustNoRange[0] != "" && strCustNo.CompareTo(strCustNoRange[0]) < 0)
                    {
                        continue;
                    }

                    // Both bounds are inclusive and compared as text with CompareTo. Example: with
                    // a range from "1" to "2", the number "10" passes but "3" is dropped.
                    if (strCustNoRange[1] != "" && strCustNo.CompareTo(strCustNoRange[1]) > 0)
                    {
                        continue;
                    }

                    //金額
                    double dMoney = double.Parse(strLineData.Substring(40 + iOffset, 12));
                    // The round trip through double removes leading zeros. Example: "000000012345"
                    // becomes "12345". double.Parse throws if the 12-character field is not
                    // numeric.
                    string strMoney = dMoney.ToString();

                    //還款代碼
                    string strReCase = strLineData.Substring(108, 1);

                    //帳號
                    string strAcctNo = strLineData.Substring(26 + iOffset, 14);

                    string strTmpAcctNo = "";
                
                    // Case "J" keeps only account characters from index 6 on. Other cases print the
                    // first 7 and last 7 characters as "xxx / yyy".
                    if (strReCase == "J")
                    {
                        // Example: account "12345678901234" passes "78901234" to SetGiroNo.
                        strTmpAcctNo = PAY_LIB.SetGiroNo(strAcctNo.Substring(6));
                    }
                    else
                    {
                        // Example: "12345678901234" splits into "1234567" and "8901234", each
                        // formatted by SetAcctNo.
                        strTmpAcctNo = PAY_LIB.SetAcctNo(strAcctNo.Substring(0, 7)) + " / " + PAY_LIB.SetAcctNo(strAcctNo.Substring(7));
                    }

                    // Fields are joined with ':' and records with '^'. GenerateRptData splits on
                    // these, so no field may contain either character.
                    strTmp = strTmp + strSep + strCustNo + ":" + ldCustName[strCustNo].ToString() + ":" +
                        strRECSendDay + ":" + strTmpAcctNo + ":" + strMoney + ":" + strReCase + ":" + strStatus + ":" + strReason;

                    // strSep stays empty until the first kept record, so the result never starts
                    // with '^'.
                    strSep = "^";
                }
            }

            // With no matching line this returns one empty string, not an empty array, which is
            // why callers test element 0.
            return strTmp.Split('^');
        }

        /// <summary>
        /// Expects each element to hold eight ':'-separated fields. The single empty element
        /// returned when nothing matched would throw at index 2, which is why btnPrintClick tests
        /// element 0 first.
        /// </summary>
        public DataSet GenerateRptData(string[] argRptData)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable("RptTable1");

            // Columns are added without a type, so every column is a string, AMOUNT included.
            dt.Columns.Add("RECIDAY");
            dt.Columns.Add("CUSTNO");
            dt.Columns.Add("CUSTNAME");
            dt.Columns.Add("ACCTNO");
            dt.Columns.Add("AMOUNT");
            dt.Columns.Add("CASE");
            dt.Columns.Add("STATUS");
            dt.Columns.Add("IDNO");

            for (int i = 0; i < argRptData.Length; i++)
            {
                string[] strDatas = argRptData[i].Split(':');

                DataRow dr = dt.NewRow();
                // The field order must match the join in GetRptData. The eighth field is the text
                // at offset 64, and it fills IDNO.
                dr["RECIDAY"] = strDatas[2];
                dr["CUSTNO"] = strDatas[0];
                dr["CUSTNAME"] = strDatas[1];
                dr["ACCTNO"] = strDatas[3];
                dr["AMOUNT"] = strDatas[4];
                dr["CASE"] = strDatas[5];
                dr["STATUS"] = strDatas[6];
                dr["IDNO"] = strDatas[7];
                dt.Rows.Add(dr);
            }

            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// 取得客戶名稱
        /// </summary>
        private ListDictionary GetCustName()
        {
            // Keys are trimmed because GetRptData looks them up with a trimmed customer number.
            // For duplicates, the first name read wins.
            ListDictionary ldData = new ListDictionary();

            DataAccessBase dabData = new DataAccessBase();
            string strSQL = "SELECT CUSTNO, CUSTNAME FROM [CUSTOMER] ORDER BY CUSTNO";
            DataTable dt = dabData.RunSQL(strSQL, "RptTable1", "");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strCustNo = dt.Rows[i]["CUSTNO"].ToString().Trim();
                string strCustName = dt.Rows[i]["CUSTNAME"].ToString().Trim();
                if (!ldData.Contains(strCustNo))
                {
                    ldData.Add(strCustNo, strCustName);
                }
            }
            return ldData;
        }

        /// <summary>
        /// 狀態碼驗證(代發成功才印00，代發失敗要排除00)
        /// </summary>
        private bool IsRptTypeData(string strStatus, string strRptType)
        {
            // Type "1" keeps only status "00". Any other type, including "", keeps every status
            // except "00".
            if (strRptType == "1")
            {
                if (strStatus == "00")
                {
                    return true;
                }
            }
            else
            {
                if (strStatus == "00")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // Reached only for type "1" when the status is not "00".
            return false;
        }

        /// <summary>
        /// 取得公司資訊(報表用)
        /// </summary>
        public string[] GetCompanyInfo()
        {
            // Three empty strings are returned when COMPANY has no rows. Otherwise only the first
            // row is used.
            string[] strRtn = { "", "", "" };

            string strSQL;

            strSQL = "SELECT * FROM COMPANY ";

            DataAccessBase dabPAY = new DataAccessBase();
            DataTable dt = dabPAY.RunSQL(strSQL, "RptTable2", "");

            if (dt.Rows.Count == 0)
            {
                return strRtn;
            }
            else
            {
                // COMPANY must have COMPNAME, CHIEF and STAFF columns, or the DataRow indexer
                // throws.
                strRtn[0] = dt.Rows[0]["COMPNAME"].ToString().Trim();
                strRtn[1] = dt.Rows[0]["CHIEF"].ToString().Trim();
                strRtn[2] = dt.Rows[0]["STAFF"].ToString().Trim();
            }

            return strRtn;
        }        

        #endregion

        /// <summary>
        /// 清除所有正在使用的資源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is false when called from a finalizer, and then the managed components are
            // left alone.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 設計工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY305));
            this.label1 = new System.Windows.Forms.Label();
            this.rbCustNo = new System.Windows.Forms.RadioButton();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.rbSuccess = new System.Windows.Forms.RadioButton();
            this.rbFail = new System.Windows.Forms.RadioButton();
            this.rbAdvice = new System.Windows.Forms.RadioButton();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmbCustNoE = new System.Windows.Forms.ComboBox();
            this.cmbCustNoS = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbIdNo = new System.Windows.Forms.CheckBox();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.Font = new System.Drawing.Font("新細明體", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(0, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(482, 23);
            this.label1.TabIndex = 29;
            this.label1.Text = "代發結果詳情表";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rbCustNo
            // 
            this.rbCustNo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbCustNo.AutoSize = true;
            this.rbCustNo.ForeColor = System.Drawing.Color.Navy;
            this.rbCustNo.Location = new System.Drawing.Point(34, 21);
            this.rbCustNo.Name = "rbCustNo";
            this.rbCustNo.Size = new System.Drawing.Size(83, 16);
            this.rbCustNo.TabIndex = 30;
            this.rbCustNo.TabStop = true;
            this.rbCustNo.Text = "依客戶編號";
            this.rbCustNo.UseVisualStyleBackColor = true;
            this.rbCustNo.CheckedChanged += new System.EventHandler(this.rbCustNo_CheckedChanged);
            // 
            // rbAll
            // 
            this.rbAll.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbAll.AutoSize = true;
            this.rbAll.ForeColor = System.Drawing.Color.Navy;
            this.rbAll.Location = new System.Drawing.Point(34, 102);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(71, 16);
            this.rbAll.TabIndex = 31;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "全部列印";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Navy;
            this.label2.Location = new System.Drawing.Point(73, 227);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 32;
            this.label2.Text = "報表：";
            // 
            // rbSuccess
            // 
            this.rbSuccess.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbSuccess.AutoSize = true;
            this.rbSuccess.ForeColor = System.Drawing.Color.Navy;
            this.rbSuccess.Location = new System.Drawing.Point(120, 225);
            this.rbSuccess.Name = "rbSuccess";
            this.rbSuccess.Size = new System.Drawing.Size(131, 16);
            this.rbSuccess.TabIndex = 33;
            this.rbSuccess.TabStop = true;
            this.rbSuccess.Text = "客戶代發成功詳情表";
            this.rbSuccess.UseVisualStyleBackColor = true;
            this.rbSuccess.CheckedChanged += new System.EventHandler(this.rbSuccess_CheckedChanged);
            // 
            // rbFail
            // 
            this.rbFail.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbFail.AutoSize = true;
            this.rbFail.ForeColor = System.Drawing.Color.Navy;
            this.rbFail.Location = new System.Drawing.Point(120, 255);
            this.rbFail.Name = "rbFail";
            this.rbFail.Size = new System.Drawing.Size(203, 16);
            this.rbFail.TabIndex = 34;
            this.rbFail.TabStop = true;
            this.rbFail.Text = "客戶代發失敗詳情表，選印項目：";
            this.rbFail.UseVisualStyleBackColor = true;
            this.rbFail.CheckedChanged += new System.EventHandler(this.rbFail_CheckedChanged);
            // 
            // rbAdvice
            // 
            this.rbAdvice.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbAdvice.AutoSize = true;
            this.rbAdvice.ForeColor = System.Drawing.Color.Navy;
            this.rbAdvice.Location = new System.Drawing.Point(120, 285);
            this.rbAdvice.Name = "rbAdvice";
            this.rbAdvice.Size = new System.Drawing.Size(131, 16);
            this.rbAdvice.TabIndex = 35;
            this.rbAdvice.TabStop = true;
            this.rbAdvice.Text = "客戶代發失敗通知單";
            this.rbAdvice.UseVisualStyleBackColor = true;
            this.rbAdvice.CheckedChanged += new System.EventHandler(this.rbAdvice_CheckedChanged);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnExit.Location = new System.Drawing.Point(286, 321);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 39;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnPrint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnPrint.Location = new System.Drawing.Point(205, 321);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 38;
            this.btnPrint.Text = "列印";
            this.btnPrint.UseVisualStyleBackColor = false;
            this.btnPrint.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnPreview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnPreview.Location = new System.Drawing.Point(124, 321);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 23);
            this.btnPreview.TabIndex = 37;
            this.btnPreview.Text = "預覽";
            this.btnPreview.UseVisualStyleBackColor = false;
            this.btnPreview.Click += new System.EventHandler(this.Button_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.groupBox1.Controls.Add(this.cmbCustNoE);
            this.groupBox1.Controls.Add(this.cmbCustNoS);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.rbCustNo);
            this.groupBox1.Controls.Add(this.rbAll);
            this.groupBox1.Location = new System.Drawing.Point(42, 75);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(411, 133);
            this.groupBox1.TabIndex = 40;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "列印方式";
            // 
            // cmbCustNoE
            // 
            this.cmbCustNoE.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmbCustNoE.ForeColor = System.Drawing.Color.Navy;
            this.cmbCustNoE.FormattingEnabled = true;
            this.cmbCustNoE.Location = new System.Drawing.Point(186, 71);
            this.cmbCustNoE.Name = "cmbCustNoE";
            this.cmbCustNoE.Size = new System.Drawing.Size(200, 20);
            this.cmbCustNoE.TabIndex = 11;
            this.cmbCustNoE.Leave += new System.EventHandler(this.cmbCustNoE_Leave);
            // 
            // cmbCustNoS
            // 
            this.cmbCustNoS.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmbCustNoS.ForeColor = System.Drawing.Color.Navy;
            this.cmbCustNoS.FormattingEnabled = true;
            this.cmbCustNoS.Location = new System.Drawing.Point(186, 46);
            this.cmbCustNoS.Name = "cmbCustNoS";
            this.cmbCustNoS.Size = new System.Drawing.Size(200, 20);
            this.cmbCustNoS.TabIndex = 10;
            this.cmbCustNoS.SelectedIndexChanged += new System.EventHandler(this.cmbCustNoS_SelectedIndexChanged);
            this.cmbCustNoS.Leave += new System.EventHandler(this.cmbCustNoS_Leave);
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Navy;
            this.label4.Location = new System.Drawing.Point(95, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 34;
            this.label4.Text = "終止客戶編號：";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Navy;
            this.label3.Location = new System.Drawing.Point(95, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = "起始客戶編號：";
            // 
            // cbIdNo
            // 
            this.cbIdNo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbIdNo.AutoSize = true;
            this.cbIdNo.ForeColor = System.Drawing.Color.Navy;
            this.cbIdNo.Location = new System.Drawing.Point(322, 255);
            this.cbIdNo.Name = "cbIdNo";
            this.cbIdNo.Size = new System.Drawing.Size(72, 16);
            this.cbIdNo.TabIndex = 41;
            this.cbIdNo.Text = "身分證號";
            this.cbIdNo.UseVisualStyleBackColor = true;
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // PAY305
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(478, 368);
            this.Controls.Add(this.cbIdNo);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.rbAdvice);
            this.Controls.Add(this.rbFail);
            this.Controls.Add(this.rbSuccess);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PAY305";
            this.Text = "代發結果詳情表";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.PAY305_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PAY305_FormClosed);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
