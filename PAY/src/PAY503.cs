/*
 * Restores the payroll data source from a backup file the user picks, with browse, confirm and
 * exit buttons that all go through one click handler. On confirm, the type returned by
 * PAY_LIB.CheckDataAccessType chooses one of three paths. A New file is decompressed straight over
 * the data source and RECEIPT's indexes are rebuilt. An Old file is extracted by ARJ.EXE into the
 * Tmp folder. A .mdb file is copied into Tmp and tested for the old schema. Old-schema data is
 * moved by replacing the live database with the PAYTMP.MDB template and copying five tables row by
 * row; the live database is kept as Tmp\PAYNOW.MDB and copied back if any step reports an error.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Diagnostics;
using PELDERIX.Library.DataAccess;
using PELDERIX.Library.ZipUtils;
using PAY.Library;
using PELDERIX.Library;

namespace PAY
{
    /// <summary>
    /// PAY503 檔案回復作業 的摘要描述。
    /// </summary>
    public class PAY503 : System.Windows.Forms.Form
    {
        #region Form 工具 自動產生的程式碼
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnExit;

        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Windows Form 設計工具支援的建構函式
        /// 這個專案是從舊版轉換至 Visual Studio2008 下新增修改
        /// 初始化的部分，所有程式碼都將由 Windows Form 設計工具所修改。
        /// 不要使用程式碼編輯器修改。
        /// </summary>
        public PAY503()
        {					
            InitializeComponent();			
        }

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on the Dispose() path; the finalizer path
            // passes false and skips them.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Windows Form 工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所必須的方法
        /// 請勿使用程式碼編輯器修改這個方法中的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY503));
            this.label2 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Navy;
            this.label2.Location = new System.Drawing.Point(27, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 34;
            this.label2.Text = "檔案位置：";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnBrowse.BackColor = System.Drawing.Color.FromArgb(((byte)(235)), ((byte)(255)), ((byte)(255)));
            this.btnBrowse.Location = new System.Drawing.Point(465, 86);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(40, 23);
            this.btnBrowse.TabIndex = 21;
            this.btnBrowse.Text = "瀏覽";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((byte)(235)), ((byte)(255)), ((byte)(255)));
            this.btnSave.Location = new System.Drawing.Point(199, 130);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 30;
            this.btnSave.Text = "確定";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.Button_Click);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.Font = new System.Drawing.Font("新細明體", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(0, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(553, 31);
            this.label1.TabIndex = 29;
            this.label1.Text = "檔案回復作業";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Title = "請選擇欲回復的檔案";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtFileName.ForeColor = System.Drawing.Color.Navy;
            this.txtFileName.Location = new System.Drawing.Point(98, 87);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(367, 22);
            this.txtFileName.TabIndex = 20;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExit.BackColor = System.Drawing.Color.FromArgb(((byte)(235)), ((byte)(255)), ((byte)(255)));
            this.btnExit.Location = new System.Drawing.Point(280, 130);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 31;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.Button_Click);
            // 
            // PAY503
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(251)), ((byte)(255)), ((byte)(255)));
            this.ClientSize = new System.Drawing.Size(550, 177);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PAY503";
            this.Text = "檔案回復作業";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PAY503_FormClosed);
            this.Load += new System.EventHandler(this.PAY503_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region 程式碼

        // 視窗起始動作


        private void PAY503_Load(object sender, System.EventArgs e)
        {
        }


        // 視窗關閉動作


        private void PAY503_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Cleared on every close, including the title-bar close box, so the flag is reset even
            // when btnExit is not used.
            PAY002.Win503 = false;
        }

        //按鈕
        private void Button_Click(object sender, System.EventArgs e)
        {
            // All three buttons are wired to this handler in InitializeComponent, so the control's
            // Name picks the branch; renaming a button in the designer leaves its branch
            // unreachable.
            switch (((Button)sender).Name)
            {
                //選擇檔案
                case "btnBrowse":
                    // Clearing FileName first stops the previous pick from being offered again;
                    // the filter limits the dialog to .arj, .bz and .mdb files.
                    openFileDialog1.FileName = "";
                    openFileDialog1.Filter = "來源檔案(*.arj;*.bz;*.mdb)|*.arj;*.bz;*.mdb";
                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // Only an OK result updates the path; Cancel leaves whatever is in the
                        // text box, which the user may also have typed by hand.
                        txtFileName.Text = openFileDialog1.FileName;
                    }
                    break;
                case "btnSave":
                    // Validation runs first, and the restore runs only if it passes; the wait
                    // cursor covers the whole restore and is reset after btnSaveClick returns.
                    if (btnSaveClicking())
                    {
                        Cursor = Cursors.WaitCursor;
                        btnSaveClick();
                        Cursor = Cursors.Default;
                    }
                    break;
                case "btnExit":
                    // Set here as well as in PAY503_FormClosed, which Close() also raises.
                    PAY002.Win503 = false;
                    Close();
                    break;
            }
        }


        // 確認存檔時欄位是否正確


        private bool btnSaveClicking()
        {
            // Only an empty string is rejected; a blank-looking or nonexistent path passes and is
            // left to the restore step to fail.
            if (txtFileName.Text == "")
            {
                PAY_LIB.ShowMessage("檔案位置不可為空白");
                PAY_LIB.SetFocus(txtFileName);
                return false;
            }
            return true;
        }

        private void btnSaveClick()
        {
            // strDestFileName is the live database that every branch overwrites; strSrcFileName is
            // the chosen backup.
            string strDestFileName = PAY_LIB.GetDataSourcePath();
            string strSrcFileName = txtFileName.Text;
            ZipClass objZip = new ZipClass();

            // A returned value other than these three cases matches nothing, so nothing is
            // restored and no message is shown.
            switch (PAY_LIB.CheckDataAccessType(strSrcFileName))
            {
                case DataAccessType.New:
                    try
                    {
                        // This branch writes straight over the live database and keeps no
                        // PAYNOW.MDB copy to fall back to.
                        objZip.DecompressFile(strDestFileName, strSrcFileName);

                        DataAccessBase objDBClass = new DataAccessBase();
                        // Each index is dropped before it is recreated under the same name,
                        // because creating an index whose name already exists fails. IDX_3 is
                        // rebuilt as unique on SEQNO and IDX_4 over RECIDAY then ITEM.
                        objDBClass.RunSQL("DROP INDEX IDX_3 ON RECEIPT");
                        objDBClass.RunSQL("DROP INDEX IDX_4 ON RECEIPT");
                        objDBClass.RunSQL("CREATE UNIQUE INDEX IDX_3 ON RECEIPT (SEQNO);");
                        objDBClass.RunSQL("CREATE INDEX IDX_4 ON RECEIPT (RECIDAY,ITEM);");
                        objDBClass = null;
                        PAY_LIB.ShowMessage(MessageBySystem.RestoreSuccess);
                    }
                    catch (Exception ex)
                    {
                        PAY_LIB.ShowMessage(ex.Message);
                    }
                    break;
                case DataAccessType.Old:
                    try
                    {
                        // Extraction is expected to leave PAYBAK.MDB in Tmp; the existence check
                        // below is the only test of success, since ARJ's exit code is not read.
                        DecompressOldFile(strSrcFileName);

                        if (!System.IO.File.Exists(Application.StartupPath + "\\Tmp\\PAYBAK.MDB"))
                        {
                            PAY_LIB.ShowMessage("解壓縮失敗\n\n主程式路徑名稱須為英數字且不得多於 8 個字及不可含有空白字元\n\n主程式路徑名稱：\n" + Application.StartupPath);
                            // Leaves the switch before any database file is touched, so the live
                            // database stays as it was.
                            break;
                        }

                        Cursor = Cursors.WaitCursor;

                        // 將本系統資料庫備份為「PAYNOW.MDB」
                        System.IO.File.Copy(strDestFileName, Application.StartupPath + "\\Tmp\\PAYNOW.MDB", true);
                        // 將空白資料庫「PAYTMP.MDB」複製至本系統資料庫位置
                        System.IO.File.Copy(Application.StartupPath + "\\Tmp\\PAYTMP.MDB", strDestFileName, true);

                        // DataBaseTransfer fills the emptied live database from the old data and
                        // copies PAYNOW.MDB back on error, so PAYNOW.MDB must not be deleted until
                        // it returns.
                        DataBaseTransfer(strDestFileName);
                        try
                        {
                            // Scratch copies are deleted inside their own try with an empty catch,
                            // so a locked or missing file cannot raise a second message after the
                            // result has been shown. PAYTMP.MDB is not deleted because it is the
                            // template reused by later restores.
                            System.IO.File.Delete(Application.StartupPath + "\\Tmp\\PAYNOW.MDB");
                            System.IO.File.Delete(Application.StartupPath + "\\Tmp\\PAYBAK.MDB");
                        }
                        catch
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        PAY_LIB.ShowMessage(ex.Message);
                    }
                    break;
                case DataAccessType.mdb:
                    try
                    {
                        // 將欲回復之DB複製至「PAYBAK.MDB」
                        System.IO.File.Copy(strSrcFileName, Application.StartupPath + "\\Tmp\\PAYBAK.MDB", true);

                        // A file already in the current schema is copied directly over the live
                        // database; only an old-schema file goes through the template-and-transfer
                        // path.
                        if (!IsOldMdb())
                        {
                            // 備份資料回復
                            System.IO.File.Copy(Application.StartupPath + "\\Tmp\\PAYBAK.MDB", strDestFileName, true);
                            PAY_LIB.ShowMessage(MessageBySystem.RestoreSuccess);
                        }
                        else
                        {
                            // 將本系統資料庫備份為「PAYNOW.MDB」，並將「PAYTMP.MDB」複製至本系統資料庫位置
                            System.IO.File.Copy(strDestFileName, Application.StartupPath + "\\Tmp\\PAYNOW.MDB", true);
                            // Same order as the Old branch: save the live database first, then
                            // overwrite it with the template, so a failed transfer can copy
                            // PAYNOW.MDB back.
                            System.IO.File.Copy(Application.StartupPath + "\\Tmp\\PAYTMP.MDB", strDestFileName, true);

                            DataBaseTransfer(strDestFileName);
                        }

                        try
                        {
                            System.IO.File.Delete(Application.StartupPath + "\\Tmp\\PAYNOW.MDB");
                            System.IO.File.Delete(Application.StartupPath + "\\Tmp\\PAYBAK.MDB");
                        }
                        catch
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        PAY_LIB.ShowMessage(ex.Message);
                    }
                    break;
            }
        }

        //解壓縮舊版備份資料
        private void DecompressOldFile(string strSrcFileName)
        {
            // 複製到本系統資料夾
            string strTmpFile = Path.Combine(Application.StartupPath, "Tmp", System.IO.Path.GetFileName(strSrcFileName));
            // The archive is copied into Tmp so that ARJ, run with Tmp as its working directory,
            // writes its output there. Overwrite is true, so a copy left over from an earlier run
            // does not block this one.
            System.IO.File.Copy(strSrcFileName, strTmpFile, true);

            Process process = new Process();
            process.StartInfo.FileName = Application.StartupPath + "\\Tmp\\ARJ.EXE";
            // WaitForExit blocks the UI thread until ARJ finishes, so the PAYBAK.MDB check in
            // btnSaveClick sees the finished output.
            process.StartInfo.Arguments = " e " + strTmpFile;
            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(strTmpFile);
            process.Start();
            process.WaitForExit();
            process.Dispose();

            // Only the copy in Tmp is deleted; the user's chosen file is left in place.
            System.IO.File.Delete(strTmpFile);
        }

        private void DataBaseTransfer(string strDestFileName)
        {
            // Two separate instances give the reading side and the writing side separate ErrorMsg
            // values for InsertAllTable to check.
            DataAccessBase objSrcConnection = new DataAccessBase();
            DataAccessBase objDestConnection = new DataAccessBase();

            string strErr;
            try
            {
                strErr = InsertAllTable(objSrcConnection, objDestConnection);
            }
            catch (Exception ex)
            {
                // An exception is handled the same way as a non-empty ErrorMsg, so it also
                // triggers the copy-back of PAYNOW.MDB.
                strErr = ex.Message;
            }
            // A non-empty message means a table failed part-way (or a row could not be read), so
            // the live database saved as PAYNOW.MDB is copied back over the target before the
            // message is shown. This is how the current database is put back after a failed
            // conversion.
            if (strErr != "")
            {
                // 將本系統的名稱為「PAYNOW.MDB」的資料庫複製至目標來源
                System.IO.File.Copy(Application.StartupPath + "\\Tmp\\PAYNOW.MDB", strDestFileName, true);
                PAY_LIB.ShowMessage(strErr);
            }
            else
            {
                PAY_LIB.ShowMessage(MessageBySystem.RestoreSuccess);
            }
            objSrcConnection = null;
            objDestConnection = null;
        }

        /// <summary>
        /// tempDbClass reads through "ConnectionTmp" and destDbClass writes
        /// through "default". Read errors are checked after each table and stop the run, while
        /// write errors are checked only once, after all five tables.
        /// </summary>
        private string InsertAllTable(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            // Tables are copied in this order: COMPANY, CUSTOMER, RECEIPT, ITEM, PASSWORD. For
            // example, a read error found after CUSTOMER returns before RECEIPT is read, leaving
            // COMPANY and CUSTOMER rows in the target; DataBaseTransfer then discards them by
            // copying PAYNOW.MDB back.
            InsertCompany(tempDbClass, destDbClass);
            if (tempDbClass.ErrorMsg != "")
            {
                return tempDbClass.ErrorMsg;
            }

            InsertCustomer(tempDbClass, destDbClass);
            if (tempDbClass.ErrorMsg != "")
            {
                return tempDbClass.ErrorMsg;
            }

            InsertMonthPay(tempDbClass, destDbClass);
            if (tempDbClass.ErrorMsg != "")
            {
                return tempDbClass.ErrorMsg;
            }

            InsertItem(tempDbClass, destDbClass);
            if (tempDbClass.ErrorMsg != "")
            {
                return tempDbClass.ErrorMsg;
            }

            InsertPassword(tempDbClass, destDbClass);
            if (tempDbClass.ErrorMsg != "")
            {
                return tempDbClass.ErrorMsg;
            }

            if (destDbClass.ErrorMsg != "")
            {
                return destDbClass.ErrorMsg;
            }

            // An empty string is the success signal DataBaseTransfer tests for.
            return "";
        }

        /// <summary>
        /// 將資料Insert回主檔中(公司基本資料)
        /// </summary>
        private void InsertCompany(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            // The old schema names COMPANY's columns in Chinese; each one is mapped below to the
            // English column of the current table.
            string strSQL = "SELECT * FROM COMPANY";
            using (OleDbDataReader objReader = (OleDbDataReader) tempDbClass.RunSQL(strSQL, "ConnectionTmp"))
            {
                // When RunSQL returns null, the table is skipped with no inserts, and
                // InsertAllTable relies on ErrorMsg to notice.
                if (objReader != null)
                {
                    while (objReader.Read())
                    {
                        string strInsertSQL = "INSERT INTO COMPANY ";
                        strInsertSQL += "(COMPNAME, OWNER, CHIEF, STAFF, TELNO, FAXNO, ACCTOFF, ACCTNAME, GIRONO, COMID, ADDRESS) ";
                        strInsertSQL += "VALUES ";
                        strInsertSQL += "(@COMPNAME, @OWNER, @CHIEF, @STAFF, @TELNO, @FAXNO, @ACCTOFF, @ACCTNAME, @GIRONO, @COMID, @ADDRESS) ";
                        // OLE DB binds these parameters by position, so the array order must match
                        // the VALUES list, not just the names.
                        OleDbParameter[] parameters = 
                        { 
                            new OleDbParameter("@COMPNAME", PAY_LIB.GetStringValue(objReader["公司名稱"])), 
                            new OleDbParameter("@OWNER", PAY_LIB.GetStringValue(objReader["公司負責人"])), 
                            new OleDbParameter("@CHIEF", PAY_LIB.GetStringValue(objReader["主管"])), 
                            new OleDbParameter("@STAFF", PAY_LIB.GetStringValue(objReader["經辦"])), 
                            new OleDbParameter("@TELNO", PAY_LIB.GetStringValue(objReader["公司電話"])),
                            new OleDbParameter("@FAXNO", PAY_LIB.GetStringValue(objReader["傳真機號碼"])),
                            new OleDbParameter("@ACCTOFF", PAY_LIB.GetStringValue(objReader["受託局號"])),
                            new OleDbParameter("@ACCTNAME", PAY_LIB.GetStringValue(objReader["受託局名"])),
                            new OleDbParameter("@GIRONO", PAY_LIB.GetStringValue(objReader["撥款劃撥帳號"])),
                            new OleDbParameter("@COMID", PAY_LIB.GetStringValue(objReader["媒體管制號碼"])),
                            new OleDbParameter("@ADDRESS", PAY_LIB.GetStringValue(objReader["公司地址"]))
                        };
                        // Each row is passed with the flag false; the only call with true comes at
                        // the end of InsertPassword, after the rows of all five tables.
                        destDbClass.Transaction(strInsertSQL, parameters, false, "default");
                    }
                    objReader.Close();
                }
            }
        }

        /// <summary>
        /// 將資料Insert回主檔中(受款人客戶檔)
        /// </summary>
        private void InsertCustomer(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            string strSQL = "SELECT * FROM CUSTOMER";
            using (OleDbDataReader objReader = (OleDbDataReader)tempDbClass.RunSQL(strSQL, "ConnectionTmp"))
            {
                if (objReader != null)
                {
                    while (objReader.Read())
                    {
                        string strInsertSQL = "INSERT INTO CUSTOMER ";
                        // CASE and TIME are bracketed because they are reserved words in Access
                        // SQL.
                        strInsertSQL += "(CUSTNO, CUSTNAME, IDNO, [CASE], GIRONO, ACCTOFF, ACCTNO, TELNO, ADDRESS, [TIME], DELMARK) ";
                        strInsertSQL += "VALUES ";
                        strInsertSQL += "(@CUSTNO, @CUSTNAME, @IDNO, @CASE, @GIRONO, @ACCTOFF, @ACCTNO, @TELNO, @ADDRESS, @TIME, @DELMARK) ";
                        // The old column CUSNAME feeds CUSTNAME, and TIME is zero-padded to 5
                        // characters, so "9812" becomes "09812".
                        OleDbParameter[] parameters = 
                        { 
                            new OleDbParameter("@CUSTNO", PAY_LIB.GetStringValue(objReader["CUSTNO"])), 
                            new OleDbParameter("@CUSTNAME", PAY_LIB.GetStringValue(objReader["CUSNAME"])), 
                            new OleDbParameter("@IDNO", PAY_LIB.GetStringValue(objReader["IDNO"])), 
                            new OleDbParameter("@CASE", PAY_LIB.GetStringValue(objReader["CASE"])), 
                            new OleDbParameter("@GIRONO", PAY_LIB.GetStringValue(objReader["GIRONO"])),
                            new OleDbParameter("@ACCTOFF", PAY_LIB.GetStringValue(objReader["ACCTOFF"])),
                            new OleDbParameter("@ACCTNO", PAY_LIB.GetStringValue(objReader["ACCTNO"])),
                            new OleDbParameter("@TELNO", PAY_LIB.GetStringValue(objReader["TELNO"])),
                            new OleDbParameter("@ADDRESS", PAY_LIB.GetStringValue(objReader["ADDRESS"])),
                            new OleDbParameter("@TIME", GetNewDateFormat(objReader["TIME"], 5)),
                            new OleDbParameter("@DELMARK", PAY_LIB.GetBooleanValue(objReader["DELMARK"]))
                        };
                        destDbClass.Transaction(strInsertSQL, parameters, false, "default");
                    }
                    objReader.Close();
                }
            }
        }

        /// <summary>
        /// 將資料Insert回主檔中(給付項目檔)
        /// </summary>
        private void InsertItem(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            string strSQL = "SELECT * FROM [ITEM]";
            using (OleDbDataReader objReader = (OleDbDataReader)tempDbClass.RunSQL(strSQL, "ConnectionTmp"))
            {
                if (objReader != null)
                {
                    while (objReader.Read())
                    {
                        // ITEM is both the table name and a column name; the table name is
                        // bracketed so it parses as a table.
                        string strInsertSQL = "INSERT INTO [ITEM] (ITEM, ITNAME) VALUES (@ITEM, @ITNAME) ";
                        OleDbParameter[] parameters = 
                        { 
                            new OleDbParameter("@ITEM", PAY_LIB.GetStringValue(objReader["ITEM"])), 
                            new OleDbParameter("@ITNAME", PAY_LIB.GetStringValue(objReader["ITNAME"]))
                        };
                        destDbClass.Transaction(strInsertSQL, parameters, false, "default");
                    }
                    objReader.Close();
                }
            }
        }

        /// <summary>
        /// 將資料Insert回主檔中(給付紀錄檔)
        /// </summary>
        private void InsertMonthPay(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            string strSQL = "SELECT * FROM RECEIPT ";
            using (OleDbDataReader objReader = (OleDbDataReader)tempDbClass.RunSQL(strSQL, "ConnectionTmp"))
            {
                if (objReader != null)
                {
                    while (objReader.Read())
                    {
                        string strInsertSQL = "INSERT INTO RECEIPT ";
                        strInsertSQL += "(RECIDAY, ITEM, CUSTNO, CUSTNAME, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, DELMARK) ";
                        strInsertSQL += "VALUES ";
                        strInsertSQL += "(@RECIDAY, @ITEM, @CUSTNO, @CUSTNAME, @IDNO, @RECIMNTH, @CASE, @ACCTNO, @AMOUNT, @DELMARK) ";
                        // RECIDAY is padded to 7 characters ("980105" becomes "0980105") and
                        // RECIMNTH to 5. The old WK column feeds DELMARK and CUSNAME feeds
                        // CUSTNAME. SEQNO is not in the column list.
                        OleDbParameter[] parameters = 
                        { 
                            new OleDbParameter("@RECIDAY", GetNewDateFormat(objReader["RECIDAY"], 7)), 
                            new OleDbParameter("@ITEM", PAY_LIB.GetStringValue(objReader["ITEM"])), 
                            new OleDbParameter("@CUSTNO", PAY_LIB.GetStringValue(objReader["CUSTNO"])),
                            new OleDbParameter("@CUSTNAME", PAY_LIB.GetStringValue(objReader["CUSNAME"])),
                            new OleDbParameter("@IDNO", PAY_LIB.GetStringValue(objReader["IDNO"])),
                            new OleDbParameter("@RECIMNTH", GetNewDateFormat(objReader["RECIMNTH"], 5)),
                            new OleDbParameter("@CASE", PAY_LIB.GetStringValue(objReader["CASE"])),
                            new OleDbParameter("@ACCTNO", PAY_LIB.GetStringValue(objReader["ACCTNO"])),
                            new OleDbParameter("@AMOUNT", PAY_LIB.GetIntegerValue(objReader["AMOUNT"])),
                            new OleDbParameter("@DELMARK", PAY_LIB.GetBooleanValue(objReader["WK"]))
                        };
                        destDbClass.Transaction(strInsertSQL, parameters, false, "default");
                    }
                    objReader.Close();
                }
            }
        }

        /// <summary>
        /// 將資料Insert回主檔中(使用者登入檔)
        /// </summary>
        private void InsertPassword(DataAccessBase tempDbClass, DataAccessBase destDbClass)
        {
            string strSQL = "SELECT * FROM [PASSWORD] ";
            using (OleDbDataReader objReader = (OleDbDataReader)tempDbClass.RunSQL(strSQL, "ConnectionTmp"))
            {
                if (objReader != null)
                {
                    while (objReader.Read())
                    {
                        string strInsertSQL = "INSERT INTO [PASSWORD] ";
                        strInsertSQL += "(USERID, CODE, [PASSWORD], ISUSE) ";
                        strInsertSQL += "VALUES ";
                        strInsertSQL += "(@USERID, @CODE, @PASSWORD, @ISUSE) ";
                        // CODE defaults to "N" and ISUSE to "Y" when blank, and the stored
                        // password is converted from the old scheme to the current one.
                        OleDbParameter[] parameters = 
                        { 
                            new OleDbParameter("@USERID", PAY_LIB.GetStringValue(objReader["USERID"])), 
                            new OleDbParameter("@CODE", GetBooleanStringValue(objReader["CODE"], "N")), 
                            new OleDbParameter("@PASSWORD", DecryptFromOldPassword(PAY_LIB.GetStringValue(objReader["PASSWORD"]))),
                            new OleDbParameter("@ISUSE", GetBooleanStringValue(objReader["ISUSE"], "Y"))
                        };
                        destDbClass.Transaction(strInsertSQL, parameters, false, "default");
                    }
                    objReader.Close();
                    // This final call, with no statement and the flag true, is made once, after
                    // the reader closes, and only when the PASSWORD reader was not null.
                    destDbClass.Transaction(null, null, true, "default");
                }
            }
        }

        /// <summary>
        /// Maps old flag text to "Y"/"N". Null or blank gives defaultVal, a trimmed "N" gives "N",
        /// and anything else gives "Y"; for example " N " gives "N", while "n" and "X" both give
        /// "Y".
        /// </summary>
        private string GetBooleanStringValue(Object obj, string defaultVal)
        {
            if (obj == null)
            {
                return defaultVal;
            }

            if (obj.ToString().Trim() == "")
            {
                return defaultVal;
            }

            if (obj.ToString().Trim() == "N")
            {
                return "N";
            }

            return "Y";
        }

        /// <summary>
        /// Left-pads with zeros to len characters, but never truncates. For example, "812" with len
        /// 5 gives "00812", "12345678" with len 7 stays 8 characters, and an empty value stays
        /// empty rather than becoming "00000".
        /// </summary>
        private string GetNewDateFormat(Object obj, int len)
        {
            string strVal = PAY_LIB.GetStringValue(obj);
            if (strVal == "")
            {
                return "";
            }

            return strVal.PadLeft(len, '0');
        }

        /// <summary>
        /// Decrypts with the old scheme and re-encrypts with PAY_LIB.EncryptPassword, so a value in
        /// the old scheme becomes one the current scheme can read.
        /// </summary>
        private string DecryptFromOldPassword(string oldPassword)
        {
            string originalPassword = PAY_LIB.DecryptOldPassword(oldPassword);
            return PAY_LIB.EncryptPassword(originalPassword);
        }

        /// <summary>
        /// 判斷這次回復的是否為舊版檔案
        /// </summary>
        private bool IsOldMdb()
        {
            // Reads COMPANY through "ConnectionTmp"; in the mdb branch this runs right after the
            // chosen file is copied to Tmp\PAYBAK.MDB.
            DataAccessBase objDbClass = new DataAccessBase();
            string strSQL = "SELECT * FROM COMPANY";
            System.Data.DataTable compDataTable = objDbClass.RunSQL(strSQL, "Table1", "ConnectionTmp");
            // The old schema is recognised by its Chinese company-name column, which InsertCompany
            // also reads. IndexOf returns -1 when the column is absent, so a COMPANY table with
            // English column names counts as current.
            if (compDataTable.Columns.IndexOf("公司名稱") >= 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
