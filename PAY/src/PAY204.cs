/*
 * Builds a fixed-width ASCII media file, named post0002.dat, in a chosen folder from the RECEIPT
 * rows of one payment date, then stores a code computed from those rows back into RECEIPT. On load
 * the date list is filled, and a date preset through the static DefaultReciDay is selected once
 * and cleared. The save button runs the checks in btnSaveClicking, then btnSaveClick deletes any
 * old file, has WriteFile write one total record per case type ahead of that type's detail
 * records, and calls UpdateEncode. Only if the update succeeds does btnSaveClicked pass the folder
 * on to PAY205. PAY002.Win204 is cleared whenever the form closes.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using PELDERIX.Library.DataAccess;
using PAY.Library;

namespace PAY
{
    public partial class PAY204 : Form
    {
        //記錄呼叫視窗
        private PAY002 parent;
        //預設處理的付款日期
        private static string priDefaultReciDay = "";

        /// <summary>
        /// Builds the form without a caller, so parent stays null.
        /// </summary>
        public PAY204()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the calling PAY002 window so btnSaveClicked can report back to it.
        /// </summary>
        public PAY204(PAY002 caller)
        {
            parent = caller;
            InitializeComponent();
        }

        /// <summary>
        /// Form_Load
        /// </summary>
        private void PAY204_Load(object sender, EventArgs e)
        {
            //把所有的批次日期放進下拉種類Combo中
            PAY_LIB.GetAllReciDay(cmbReciDay);
            // The preset date is used once and then reset, so a later open without a new preset
            // keeps the combo's own default.
            if (DefaultReciDay != "")
            {
                PAY_LIB.SetDate(cmbReciDay, DefaultReciDay);
                DefaultReciDay = "";
            }
        }

        /// <summary>
        /// Form_FormClosed
        /// </summary>
        private void PAY204_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the caller's open flag however the form is closed, including the window's
            // close box.
            PAY002.Win204 = false; //表單關閉
        }

        /// <summary>
        /// 按鈕事件: btnBrowse/btnSave/btnExit
        /// </summary>
        private void Button_Click(object sender, System.EventArgs e)
        {
            // Dispatches on the control's Name, so the three buttons share this one handler and a
            // renamed button falls through and does nothing.
            switch (((Button)sender).Name)
            {
                #region ButtonEvent
                case "btnSave":
                    {
                        // The wait cursor covers both the checks and the file writing;
                        // btnSaveClick catches its own exceptions, so the cursor is always
                        // restored.
                        this.Cursor = Cursors.WaitCursor;
                        if (btnSaveClicking())
                            btnSaveClick();
                        this.Cursor = Cursors.Default;
                        break;
                    }
                case "btnBrowse":
                    {
                        // Only the folder is chosen here; the file name is added in btnSaveClick.
                        if (folderBrowserDialog1.ShowDialog() == DialogResult.OK )
                            txtFileName.Text = folderBrowserDialog1.SelectedPath;
                        break;
                    }
                case "btnExit":
                    PAY002.Win204 = false;
                    Close();
                    break;
                #endregion
            }
        }

        /// <summary>
        /// 按鈕event: btnSave(Clicking)
        /// </summary>
        private bool btnSaveClicking()
        {
            // strN is empty for the first message and a newline after it, so messages join one per
            // line; objF keeps the first blank control found.
            string strMessage = "";
            string strN = "";
            object objF = null;
            #region 檢查空白
            // Example: with both fields blank the user sees two lines, and focus goes to
            // cmbReciDay because it was checked first.
            if (cmbReciDay.Text == "")
            {
                strMessage += strN + "付款日期不可為空白"; strN = "\n";
                if (objF == null) objF = cmbReciDay;
            }
            if (txtFileName.Text == "")
            {
                strMessage += strN + "檔案位置不可為空白"; strN = "\n";
                if (objF == null) objF = txtFileName;
            }
            if (strMessage != "")
            {
                PAY_LIB.ShowMessage(strMessage);
                PAY_LIB.SetFocus(objF);
                return false;
            }
            #endregion
            #region 檢查是否有設定電腦註冊碼
            // Without a registration code the save stops; the user may set it in PAY101, shown
            // modally while this form is hidden, but must press save again afterwards because this
            // path still returns false.
            if (!HasCompanyCOMID())
            {
                if (PAY_LIB.ConfirmMessage(MessageBySystem.IsSetCOMID))
                {
                    PAY101 win = new PAY101();
                    this.Visible = false;
                    win.ShowDialog();
                    this.Visible = true;
                }
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 按鈕event: btnSave(Clicked)
        /// </summary>
        private void btnSaveClick()
        {
            try
            {
                // AddSlash is applied to the folder before the fixed file name is added.
                string strFileName = PAY_LIB.AddSlash(txtFileName.Text) + "post0002.dat";
                if (File.Exists(strFileName))
                    if (!PAY_LIB.ConfirmMessage(MessageBySystem.FileExist))
                        return;
                // The writer in WriteFile opens in append mode, so the old file must be removed
                // first or the new records would follow the old ones; declining the overwrite
                // prompt leaves the old file as it is.
                File.Delete(strFileName);
                WriteFile(strFileName);
                // The file is written before the update, so a failed update still leaves the new
                // file on disk but skips the hand-off.
                if (UpdateEncode()) btnSaveClicked();
            }
            catch (Exception ex)
            {
                PAY_LIB.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 進行媒體檔案總數核對作業
        /// </summary>
        private void btnSaveClicked()
        {
            // Declining leaves this form open with the file already written.
            if (PAY_LIB.ConfirmMessage("代發媒體檔案已製作完成！請繼續媒體檔案總數核對作業。"))
            {
                parent.SetReturnValue("PAY204", null);
                // Passes the output folder to PAY205 through its static property, which is read
                // once it opens.
                PAY205.DefaultPath = txtFileName.Text;
                Close();
            }
        }

        /// <summary>
        /// 更新加密碼
        /// </summary>
        private bool UpdateEncode()
        {
            // The encode input uses the same filter as the file records (non-zero, not deleted)
            // but is ordered by CUSTNO.
            DataTable dtReceipt= GetCustomerInfo();
            string strEncode = PAY_LIB.GetEncode(dtReceipt);

            #region sql
            // The WHERE clause matches every RECEIPT row of the date, so zero-amount and deleted
            // rows receive the same code too.
            string strSQL = "UPDATE [RECEIPT] SET ENCODE=@ENCODE WHERE RECIDAY=@RECIDAY ";
            #endregion

            #region parameter
            OleDbParameter[] paras = new OleDbParameter[] {
            new OleDbParameter("@ENCODE" , strEncode),
            new OleDbParameter("@RECIDAY" , cmbReciDay.Text.Replace("\\",""))
            };
            #endregion

            // The update's success is judged only by ErrorMsg being empty after the call.
            DataAccessBase access = new DataAccessBase();
            access.Transaction(strSQL, paras, true, "");
            if (access.ErrorMsg != "")
            {
                PAY_LIB.ShowMessage(access.ErrorMsg);
                return false; 
            }
            return true;
        }

        /// <summary>
        /// cmbReciDay_KeyPress
        /// </summary>
        private void cmbReciDay_KeyPress(object sender, KeyPressEventArgs e)
        {
            PAY_LIB.InputNumberOnly(sender, e);
        }

        /// <summary>
        /// The date is checked when focus leaves the combo, not on each keystroke.
        /// </summary>
        private void cmbReciDay_Leave(object sender, EventArgs e)
        {
            PAY_LIB.CheckDateContains(cmbReciDay);
        }

        /// <summary>
        /// 取的該批次的客戶的基本資料
        /// </summary>
        private DataTable GetCustomerInfo()
        {
            #region sql
            string strSQL = "SELECT CUSTNO, CUSTNAME, IDNO, ACCTNO, AMOUNT ";
            strSQL += "FROM [RECEIPT] ";
            strSQL += "WHERE RECIDAY=@RECIDAY ";
            strSQL += "AND AMOUNT <> 0 AND DELMARK=FALSE ";
            strSQL += "ORDER BY CUSTNO";
            #endregion

            #region parameter
            OleDbParameter[] paras = new OleDbParameter[] { 
            new OleDbParameter("@RECIDAY", cmbReciDay.Text.Replace("\\",""))
            };
            #endregion

            DataAccessBase access = new DataAccessBase();
            return access.RunSQL(strSQL, "Table1", paras);
        }

        /// <summary>
        /// 檢查是否有設定電腦註冊碼
        /// </summary>
        private bool HasCompanyCOMID()
        {
            #region sql
            // Only the first COMPANY row is read for the code.
            string strSQL = "SELECT COMID FROM COMPANY ";
            #endregion

            DataAccessBase access = new DataAccessBase();
            DataTable dtCompany = access.RunSQL(strSQL, "Table1", "default");
            if (PAY_LIB.GetStringValue(dtCompany.Rows[0]["COMID"]) == "")
                return false;
            return true;
        }

        /// <summary>
        /// 寫入檔案
        /// Table 1. Header
        /// Table 2. Receiv
        /// </summary>
        private void WriteFile(string strFileName)
        {
            #region Table 1.
            // This date string is used both as the query parameter and as the date field of every
            // record written.
            string strReciDay = cmbReciDay.Text.Replace("//", "");

            #region sql
            string strSQL = "SELECT ACCTOFF, GIRONO, COMID FROM COMPANY ";
            #endregion

            DataAccessBase access = new DataAccessBase();
            DataTable dtCompany = access.RunSQL(strSQL, "Table1", "default");
            // GIRONO and COMID come from the first COMPANY row and are repeated at the end and
            // middle of every record.
            string strGiroNo = PAY_LIB.GetStringValue(dtCompany.Rows[0]["GIRONO"]);
            string strCOMID = PAY_LIB.GetStringValue(dtCompany.Rows[0]["COMID"]);

            #region sql
            // Totals are grouped with the same 'P'-to-'H', else-'J' mapping used by the detail
            // query, so each total row's key matches its detail rows.
            strSQL = "SELECT IIF(A.[CASE]='P', 'H', 'J') AS CASE_TYPE, SUM(A.AMOUNT) AS SUM_AMT, COUNT(A.CUSTNO) AS TOT_NO ";
            strSQL += "FROM [RECEIPT] AS A ";
            strSQL += "WHERE A.RECIDAY=@RECIDAY ";
            strSQL += "AND A.AMOUNT <> 0 AND A.DELMARK=FALSE ";
            strSQL += "GROUP BY IIF(A.[CASE]='P', 'H', 'J') ";
            strSQL += "ORDER BY IIF(A.[CASE]='P', 'H', 'J')";
            #endregion

            #region parameter
            OleDbParameter[] paras = new OleDbParameter[] { 
            new OleDbParameter("@RECIDAY" , strReciDay)
            };
            #endregion

            DataTable dtHeader = access.RunSQL(strSQL, "Table1", paras);
            #endregion

            #region Table 2.
            #region sql
            strSQL = "SELECT A.CUSTNO, A.IDNO, IIF(A.[CASE]='P', 'H', 'J') AS CASE_TYPE, A.AMOUNT, A.ACCTNO ";
            strSQL += "FROM [RECEIPT] AS A ";
            strSQL += "WHERE A.RECIDAY=@RECIDAY ";
            strSQL += "AND A.AMOUNT <> 0 AND A.DELMARK=FALSE ";
            strSQL += "ORDER BY IIF(A.[CASE]='P', 'H', 'J') DESC";
            #endregion

            #region parameter
            paras = new OleDbParameter[] { 
            new OleDbParameter("@RECIDAY" , strReciDay)
            };
            #endregion

            DataTable dtReceiv = access.RunSQL(strSQL, "Table1", paras);
            #endregion

            #region 寫入檔案
            string strPreItem = "";
            string strItem;
            // Encoding.ASCII writes any non-ASCII character as '?'. With no matching rows the file
            // is still created, but it is empty.
            StreamWriter sw = new StreamWriter(strFileName, true, Encoding.ASCII);
            // A total line is written whenever CASE_TYPE changes. Rows are ordered by CASE_TYPE
            // (J before H), so each type forms one run and gets one total line ahead of its detail
            // lines. Order within a type is not fixed.
            for (int i = 0; i < dtReceiv.Rows.Count; i++)
            {
                // strPreItem starts empty, so the first row always writes a total record.
                strItem = PAY_LIB.GetStringValue(dtReceiv.Rows[i]["CASE_TYPE"]);
                //有種類不同的時候，就進行累計與設定Header
                if (strPreItem != strItem)
                {
                    // CASE_TYPE is 'H' for [CASE]='P' and 'J' for any other case, the same mapping
                    // the total query groups by, so each type has exactly one total row.
                    DataRow[] dRows=dtHeader.Select("[CASE_TYPE]='"+strItem+"'");
                    InsertGroupValue(ref sw, dRows[0], strCOMID, strReciDay, strGiroNo);
                }
                // Updated after the total is written so the next row compares with this row's
                // type.
                strPreItem = strItem;
                InsertDetailValue(ref sw, dtReceiv.Rows[i], strCOMID, strReciDay, strGiroNo);
            }
            // The file is complete only after Close flushes the writer.
            sw.Close();
            #endregion
        }

        /// <summary>
        /// 寫入合計資料
        /// </summary>
        private void InsertGroupValue(ref StreamWriter sw, DataRow dRow, string strCOMID, string strReciDay, string strGiroNo)
        {
            // Record type 1 is the total record. Counting the widths noted on each field gives 120
            // characters, as long as COMID fits 3, the date 7 and the giro number 8; PadRight
            // never cuts longer values, so those would make the record wider.
            sw.Write("1");
            sw.Write("".PadLeft(8, ' ')); //8
            sw.Write("".PadLeft(8, ' ')); //8
            sw.Write(strCOMID.PadRight(3,' ')); //3
            sw.Write(strReciDay.PadRight(7,' ')); //7
            sw.Write("1"); //1
            sw.Write("".PadLeft(15, ' ')); //15
            // Ten zeros in a fixed field that carries no value.
            sw.Write("".PadLeft(8, '0') + "00"); //10
            // The sum is zero-padded to 14 and two zeros are appended; example: 1500 becomes
            // 00000000001500 followed by 00, 16 characters.
            sw.Write(dRow["SUM_AMT"].ToString().Trim().PadLeft(14, '0') + "00"); //16
            // The count of detail rows in this type, zero-padded to 10; example: 3 becomes
            // 0000000003.
            sw.Write(dRow["TOT_NO"].ToString().Trim().PadLeft(10, '0')); //10
            sw.Write("".PadLeft(29, ' ')); //29
            sw.Write(dRow["CASE_TYPE"].ToString().Trim()); //1
            sw.Write("".PadLeft(3, ' ')); //3
            sw.WriteLine(strGiroNo.PadRight(8, ' ')); //8
        }

        /// <summary>
        /// 寫入明細資料
        /// </summary>
        private void InsertDetailValue(ref StreamWriter sw, DataRow dRow, string strCOMID, string strReciDay, string strGiroNo)
        {
            // Record type 2 is one detail record per row. Its widths also add up to 120, with the
            // account number taking 14 and the ID and customer number 10 and 16.
            sw.Write("2");
            sw.Write("".PadLeft(8, ' ')); //8
            sw.Write("".PadLeft(8, ' ')); //8
            sw.Write(strCOMID.PadRight(3, ' ')); //3
            sw.Write(strReciDay.PadRight(7, ' ')); //7
            // PadLeft only pads, so an account number longer than 14 characters widens the record.
            sw.Write(dRow["ACCTNO"].ToString().Trim().PadLeft(14, '0')); 
            // Example: an amount of 250 becomes 000000000250 followed by 00.
            sw.Write(dRow["AMOUNT"].ToString().Trim().PadLeft(12, '0')+ "00"); //14
            sw.Write("".PadLeft(7, ' ')); //7
            // A fixed two-character value written in every detail record.
            sw.Write("99");
            sw.Write(dRow["IDNO"].ToString().Trim().PadRight(10, ' '));
            sw.Write(dRow["CUSTNO"].ToString().Trim().PadRight(16, ' '));
            sw.Write("".PadLeft(18, ' ')); //18
            sw.Write(dRow["CASE_TYPE"].ToString().Trim()); //1
            sw.Write("".PadLeft(3, ' ')); //3
            sw.WriteLine(strGiroNo.PadRight(8, ' ')); //8
        }

        /// <summary>
        /// Static, so another form can set it before this one is created; PAY204_Load reads it and
        /// clears it.
        /// </summary>
        public static string DefaultReciDay
        {
            get { return priDefaultReciDay; }
            set { priDefaultReciDay = value; }
        }
    }
}
