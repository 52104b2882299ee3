/*
 * Static helpers shared by the payment screens: message and input dialogs, combo boxes filled from
 * queries and checked against typed text, key-press filters, conversion of database field values,
 * date strings, post-office account check digits, a batch hash, password encryption, backup-file
 * classification and Crystal Reports printing. The combo helpers work as a pair. FillCombo stores
 * each row as "code name", and GetItemNameValue, GetComboboxTextNo and CheckContains split that
 * same text at its first space, so all of them depend on that format.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using PELDERIX.Library.DataAccess;
using PELDERIX.Library.ToolKit;

namespace PAY.Library
{
    /// <summary>
    /// 系統共用函式
    /// </summary>
    public static class PAY_LIB
    {
        private const string MessageTitle = "系統訊息";

        #region 訊息
        public static void ShowMessage(string strMessage)
        {
            MessageBox.Show(strMessage, MessageTitle, MessageBoxButtons.OK);
        }

        public static void ShowMessage(string strMessage, MessageBoxIcon icon)
        {
            MessageBox.Show(strMessage, MessageTitle, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// 系統訊息加上詳細內容(如錯誤訊息)
        /// </summary>
        public static void ShowMessage(string strMessage, string strDetail)
        {
            // Message and detail are separated by a blank line, and the Error icon is always used.
            MessageBox.Show(strMessage + "\n\n" + strDetail, MessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static bool ConfirmMessage(string strMessage)
        {
            return MessageBox.Show(strMessage, MessageTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        public static DialogResult ConfirmMessageYesNoCancel(string strMessage)
        {
            return MessageBox.Show(strMessage, MessageTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 輸入視窗，取消時回傳 ""
        /// </summary>
        public static string InputMessage(string strPrompt, string strDefault, IWin32Window owner)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = strPrompt, AutoSize = true, Location = new Point(12, 12) };
                TextBox txtInput = new TextBox { Name = "txtInput", Text = strDefault, Location = new Point(14, 36), Size = new Size(256, 22) };
                // Setting DialogResult on the buttons makes a click end ShowDialog with that
                // result. AcceptButton and CancelButton map Enter and Esc to the same two buttons.
                Button btnOK = new Button { Name = "btnOK", Text = "確定", DialogResult = DialogResult.OK, Location = new Point(114, 70) };
                Button btnCancel = new Button { Name = "btnCancel", Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(195, 70) };
                form.Text = MessageTitle;
                form.ClientSize = new Size(284, 105);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                form.Controls.AddRange(new Control[] { label, txtInput, btnOK, btnCancel });
                // On OK the text is trimmed. Because Cancel also yields "", an all-blank entry and
                // a cancel look the same to the caller. The using block disposes the form after
                // the value has been read.
                return form.ShowDialog(owner) == DialogResult.OK ? txtInput.Text.Trim() : "";
            }
        }
        #endregion

        #region 下拉選單
        /// <summary>
        /// Clears the combo first, so repeated calls replace its items rather than append to them.
        /// Each row becomes "column0 column1" trimmed, or just column 0 when the query returns one
        /// column. Rows whose text is empty are skipped. Example: row ("A01", "Rent") gives "A01
        /// Rent".
        /// </summary>
        private static void FillCombo(ComboBox cmb, string strSQL, params DbParameter[] paras)
        {
            DataTable dt = new DataAccessBase().RunSQL(strSQL, "Table1", paras);
            cmb.Items.Clear();
            foreach (DataRow row in dt.Rows)
            {
                string strEntry = (GetStringValue(row[0]) + " " + (dt.Columns.Count > 1 ? GetStringValue(row[1]) : "")).Trim();
                if (strEntry != "") cmb.Items.Add(strEntry);
            }
        }

        /// <summary>
        /// 付款項目(代號 名稱)
        /// </summary>
        public static void GetAllItem(ComboBox cmb)
        {
            FillCombo(cmb, "SELECT [ITEM], ITNAME FROM [ITEM] ORDER BY [ITEM]");
        }

        /// <summary>
        /// 全部客戶(編號 姓名)
        /// </summary>
        public static void GetAllUsers(ComboBox cmb)
        {
            FillCombo(cmb, "SELECT CUSTNO, CUSTNAME FROM [CUSTOMER] ORDER BY CUSTNO");
        }

        /// <summary>
        /// 未刪除的客戶(編號 姓名)
        /// </summary>
        public static void GetOnTheJobUsers(ComboBox cmb)
        {
            // OleDb binds parameters by position, not by name, so the single placeholder takes
            // this value.
            FillCombo(cmb, "SELECT CUSTNO, CUSTNAME FROM [CUSTOMER] WHERE DELMARK=@DELMARK ORDER BY CUSTNO", new OleDbParameter("@DELMARK", false));
        }

        /// <summary>
        /// 全部付款日期
        /// </summary>
        public static void GetAllReciDay(ComboBox cmb)
        {
            // Descending order puts the highest RECIDAY first, with one entry per distinct value.
            FillCombo(cmb, "SELECT DISTINCT RECIDAY FROM [RECEIPT] ORDER BY RECIDAY DESC");
        }

        /// <summary>
        /// 全部有效期限
        /// </summary>
        public static void GetAllLimitTime(ComboBox cmb)
        {
            FillCombo(cmb, "SELECT DISTINCT [TIME] FROM [CUSTOMER] ORDER BY [TIME]");
        }

        /// <summary>
        /// 下拉選單項目拆成 {代號, 名稱}，空白時為 {"", ""}
        /// </summary>
        public static string[] GetItemNameValue(string strText)
        {
            // Null becomes "". The split happens at the first space only, so the code cannot
            // contain a space while the name can. For example, "A01 Rent fee" gives {"A01", "Rent
            // fee"} and "A01" gives {"A01", ""}.
            string strValue = (strText ?? "").Trim();
            int iSpace = strValue.IndexOf(' ');
            if (iSpace < 0)
            {
                return new string[] { strValue, "" };
            }
            return new string[] { strValue.Substring(0, iSpace), strValue.Substring(iSpace + 1).Trim() };
        }

        public static string[] GetCustomerNameValue(string strText)
        {
            return GetItemNameValue(strText);
        }

        /// <summary>
        /// 依名稱取得下拉選單項目的代號，找不到時為 ""
        /// </summary>
        public static string GetComboboxTextNo(ComboBox cmb, string strName)
        {
            // Compares strName with the name half of each entry and returns the first match's
            // code, so when names repeat the earlier item wins.
            foreach (object item in cmb.Items)
            {
                string[] values = GetItemNameValue(item.ToString());
                if (values[1] == strName) return values[0];
            }
            return "";
        }

        /// <summary>
        /// 輸入的文字(項目或代號)須在下拉選單中，否則清除
        /// </summary>
        private static bool CheckContains(ComboBox cmb, string strMessage)
        {
            // An empty text fails silently, with no message shown.
            if (cmb.Text == "") return false;
            foreach (object item in cmb.Items)
            {
                string strEntry = item.ToString();
                // Either the full entry or just its code is accepted. On a match the text is
                // rewritten to the full entry, so typing "A01" leaves "A01 Rent".
                if (strEntry == cmb.Text || GetItemNameValue(strEntry)[0] == cmb.Text)
                {
                    cmb.Text = strEntry;
                    return true;
                }
            }
            // When nothing matches, the user is told and the text is cleared, so the caller sees
            // an empty combo.
            ShowMessage(strMessage);
            cmb.Text = "";
            return false;
        }

        public static bool CheckItemContains(ComboBox cmb)
        {
            return CheckContains(cmb, "付款項目代號不存在");
        }

        public static bool CheckUserContains(ComboBox cmb)
        {
            return CheckContains(cmb, "客戶編號不存在");
        }

        public static bool CheckDateContains(ComboBox cmb)
        {
            return CheckContains(cmb, "付款日期不存在");
        }

        public static bool CheckMonthContains(ComboBox cmb)
        {
            return CheckContains(cmb, "有效期限不存在");
        }

        public static void SetDate(ComboBox cmb, string strDate)
        {
            cmb.Text = strDate;
        }
        #endregion

        #region 輸入控制
        public static void InputNumberOnly(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true drops the key; control characters such as Backspace still
            // pass.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        public static void InputEnglishAndNumber(object sender, KeyPressEventArgs e)
        {
            // Only ASCII letters count as English here, so accented or full-width letters are
            // rejected.
            bool isEnglish = (e.KeyChar >= 'A' && e.KeyChar <= 'Z') || (e.KeyChar >= 'a' && e.KeyChar <= 'z');
            e.Handled = !isEnglish && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        public static void toUpperCase(object sender, KeyPressEventArgs e)
        {
            // Rewrites the typed character before the control receives it, so 'a' arrives as 'A'.
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        public static void SetFocus(object obj)
        {
            Control control = obj as Control;
            if (control != null) control.Focus();
        }
        #endregion

        #region 資料轉換
        public static string GetStringValue(object obj)
        {
            // Null and DBNull both become "", so callers never have to test for either.
            if (obj == null || obj == DBNull.Value) return "";
            return obj.ToString().Trim();
        }

        public static int GetIntegerValue(object obj)
        {
            double dValue;
            // The text is parsed as a double and then cast, which truncates toward zero: "12.9"
            // gives 12 and "-3.7" gives -3. Empty or non-numeric text gives 0.
            return double.TryParse(GetStringValue(obj), out dValue) ? (int)dValue : 0;
        }

        /// <summary>
        /// true：布林值 true、Y、TRUE、1、-1
        /// </summary>
        public static bool GetBooleanValue(object obj)
        {
            // A boxed bool is returned as it is. Anything else is trimmed and upper-cased first,
            // so "y" and " true " are true, while "0", "N", "" and null are false.
            if (obj is bool) return (bool)obj;
            string strValue = GetStringValue(obj).ToUpper();
            return strValue == "Y" || strValue == "TRUE" || strValue == "1" || strValue == "-1";
        }

        public static string GetBooleanStr(object obj)
        {
            return GetBooleanValue(obj) ? "Y" : "N";
        }

        public static string AddSlash(string strPath)
        {
            // A path ending in either kind of slash is left alone; otherwise the platform
            // separator is appended, so "" becomes the separator alone.
            if (strPath.EndsWith("\\") || strPath.EndsWith("/")) return strPath;
            return strPath + Path.DirectorySeparatorChar;
        }

        public static string ReplacePhoneFormat(string strTelNo)
        {
            // Removes only space characters; dashes and brackets stay in place.
            return strTelNo.Replace(" ", "");
        }

        /// <summary>
        /// 起迄值，起始大於終止時互換
        /// </summary>
        public static string[] CheckStartEnd(string strStart, string strEnd)
        {
            // There is no swap when either side is empty, so an open-ended range stays as given.
            // The comparison is string CompareTo, so ("C002", "A001") returns {"A001", "C002"}.
            if (strStart != "" && strEnd != "" && strStart.CompareTo(strEnd) > 0)
            {
                return new string[] { strEnd, strStart };
            }
            return new string[] { strStart, strEnd };
        }
        #endregion

        #region 日期
        /// <summary>
        /// 民國日期 yyyMMdd
        /// </summary>
        public static string GetDateString(DateTime dt, SystemDateTimeType type)
        {
            // Formatting is handed to DataConvert.ConvertDateE2C with the yyyMMdd pattern.
            return DataConvert.ConvertDateE2C(dt, "yyyMMdd");
        }

        public static string GetSystemDateTime(SystemDateTimeType type)
        {
            return GetDateString(DateTime.Now, type);
        }

        /// <summary>
        /// 加上斜線：1151213 → 115/12/13，11512 → 115/12
        /// </summary>
        public static string SetDateFormat(string strDate)
        {
            if (strDate.Length == 7) return strDate.Substring(0, 3) + "/" + strDate.Substring(3, 2) + "/" + strDate.Substring(5, 2);
            if (strDate.Length == 5) return strDate.Substring(0, 3) + "/" + strDate.Substring(3, 2);
            // Any other length, such as an already slashed "115/12/13", comes back unchanged.
            return strDate;
        }

        /// <summary>
        /// 民國年月 yyyMM
        /// </summary>
        public static bool CheckMonth(string strMonth)
        {
            int iMonth;
            // Five digits are required, and then only the last two are range-checked: "11512"
            // passes, while "11513" and "11500" fail. The year part is not limited.
            if (strMonth.Length != 5) return false;
            foreach (char c in strMonth) if (!char.IsDigit(c)) return false;
            iMonth = int.Parse(strMonth.Substring(3, 2));
            return iMonth >= 1 && iMonth <= 12;
        }
        #endregion

        #region 郵局帳號
        /// <summary>
        /// 郵局檢查碼：前 n 碼 D1..Dn，Y = 2*D1 + 3*D2 + ... + (n+1)*Dn，檢查碼 = (11 - Y mod 11) mod 10
        /// </summary>
        private static bool CheckPostDigit(string strNo, int iLength)
        {
            if (strNo.Length != iLength) return false;
            foreach (char c in strNo) if (!char.IsDigit(c)) return false;
            int y = 0;
            // Weights run from 2 for the first digit up to the length for the last data digit, and
            // the final character is the check digit. Example for 7 digits "123456?": y =
            // 2+6+12+20+30+42 = 112, 112 mod 11 = 2 and 11-2 = 9, so "1234569" passes.
            for (int i = 0; i < iLength - 1; i++) y += (i + 2) * (strNo[i] - '0');
            // The outer mod 10 maps a remainder of 1 to check digit 0 and a remainder of 0 to
            // check digit 1.
            return (11 - y % 11) % 10 == strNo[iLength - 1] - '0';
        }

        /// <summary>
        /// 局號或存簿帳號(7 碼)
        /// </summary>
        public static bool CheckAcctNo(string strAcctNo)
        {
            return CheckPostDigit(strAcctNo, 7);
        }

        /// <summary>
        /// 劃撥帳號(8 碼)
        /// </summary>
        public static bool CheckGiroNo(string strGiroNo)
        {
            return CheckPostDigit(strGiroNo, 8);
        }

        public static string SetAcctNo(string strAcctNo)
        {
            // Only a 7-character value gets a dash before its last character, so "1234569" becomes
            // "123456-9"; other lengths are returned as given.
            return strAcctNo.Length == 7 ? strAcctNo.Substring(0, 6) + "-" + strAcctNo.Substring(6) : strAcctNo;
        }

        public static string SetGiroNo(string strGiroNo)
        {
            // The same rule for 8 characters: "12345678" becomes "1234567-8".
            return strGiroNo.Length == 8 ? strGiroNo.Substring(0, 7) + "-" + strGiroNo.Substring(7) : strGiroNo;
        }

        /// <summary>
        /// 媒體明細資料版本：120 碼(7 碼日期)為 3.0，119 碼為 2.0
        /// </summary>
        public static string GetMediaDetailFileVer(string strLineData)
        {
            // Length is compared exactly, so the line must arrive without its line break; any
            // other length gives "".
            if (strLineData.Length == 120) return "3.0";
            if (strLineData.Length == 119) return "2.0";
            return "";
        }

        /// <summary>
        /// 批次檢查碼，由傳入的資料列產生
        /// </summary>
        public static string GetEncode(DataTable dt)
        {
            StringBuilder sbData = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                // Each row's values are joined with commas and closed with ';', so rows ("A", 1)
                // and ("B", 2) hash the text "A,1;B,2;". Row order therefore changes the result,
                // and a DBNull value is written as empty text.
                sbData.Append(string.Join(",", row.ItemArray)).Append(';');
            }
            using (MD5 md5 = MD5.Create())
            {
                // The 16-byte MD5 digest is rendered as 32 upper-case hex characters, with
                // BitConverter's dashes removed.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(sbData.ToString()))).Replace("-", "");
            }
        }
        #endregion

        #region 密碼
        public static string EncryptPassword(string strPassword)
        {
            // The file named by the KeyFile setting is looked up in the program's startup folder
            // and passed to EncodedXML before EnDecrypt.Encrypt is called.
            new EncodedXML(Path.Combine(Application.StartupPath, ConfigurationManager.AppSettings["KeyFile"]));
            return EnDecrypt.Encrypt(strPassword);
        }

        /// <summary>
        /// 舊版密碼欄位(舊版的編碼方式不在本系統中，取其存放值)
        /// </summary>
        public static string DecryptOldPassword(string strPassword)
        {
            return strPassword;
        }
        #endregion

        #region 檔案回復
        /// <summary>
        /// default 連線的資料庫檔案
        /// </summary>
        public static string GetDataSourcePath()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConfigurationManager.ConnectionStrings["default"].ConnectionString;
            // Reads Data Source from the "default" connection string and resolves it against the
            // startup folder; Path.Combine keeps an absolute Data Source as it is.
            return Path.Combine(Application.StartupPath, builder["Data Source"].ToString());
        }

        public static DataAccessType CheckDataAccessType(string strFileName)
        {
            // Only the last extension counts and case is ignored, so "a.BZ" gives New and
            // "a.mdb.bak" gives Unknown.
            switch (Path.GetExtension(strFileName).ToLower())
            {
                case ".bz":
                    return DataAccessType.New;
                case ".arj":
                    return DataAccessType.Old;
                case ".mdb":
                    return DataAccessType.mdb;
                default:
                    return DataAccessType.Unknown;
            }
        }
        #endregion

        #region 報表
        public static void SetPrint(PrintDialog printDialog, ReportDocument report, int iCopies)
        {
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                report.PrintOptions.PrinterName = printDialog.PrinterSettings.PrinterName;
                // Prints uncollated copies; a start and end page of 0 prints the whole report.
                report.PrintToPrinter(iCopies, false, 0, 0);
            }
        }

        public static void SetReportViewerProperty(CrystalReportViewer viewer)
        {
            viewer.DisplayGroupTree = false;
        }

        /// <summary>
        /// 預覽的列印鈕改為先選印表機再列印
        /// </summary>
        public static void ReplacePrintButton(CrystalReportViewer viewer, ReportDocument report, short iCopies)
        {
            // Walks only the viewer's direct child controls and handles every ToolStrip found
            // among them.
            foreach (Control control in viewer.Controls)
            {
                ToolStrip toolStrip = control as ToolStrip;
                if (toolStrip == null) continue;
                ToolStripItem oldButton = toolStrip.Items["tsbPrint"];
                ToolStripButton newButton = new ToolStripButton(oldButton.Text) { Name = "tsbPrint" };
                newButton.Click += delegate { SetPrint(new PrintDialog(), report, iCopies); };
                // The new button takes the old one's text, name and position. Each click opens a
                // fresh PrintDialog and prints iCopies copies of the captured report.
                toolStrip.Items.Insert(toolStrip.Items.IndexOf(oldButton), newButton);
                toolStrip.Items.Remove(oldButton);
            }
        }
        #endregion
    }
}
