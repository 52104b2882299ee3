/*
 * Imports customer records from an Excel sheet into the CUSTOMER table, or exports that table into
 * a copy of an Excel template, depending on the selected radio button. For an import,
 * btnSaveClickingByInput first checks the path and asks what to do with existing customers, which
 * sets IS_DELETE_DETAIL. btnSaveClickByThread then runs btnSaveClickByInput on a worker thread: it
 * copies and reads the sheet with ReadFile, validates and inserts the rows with RestoreData, and
 * reports the results. The worker shares COUNTER, TOTAL_COUNT and ISRUNNING with timer1_Tick,
 * which polls them on the UI thread to show progress and to unlock the controls at the end. An
 * export runs directly on the UI thread through GetCustomerInfo and WriteFile.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Data;
using System.Data.OleDb;
using PELDERIX.Library.DataAccess;
using PAY.Library;

namespace PAY
{
	/// <summary>
	/// PAY501 的摘要描述。
	/// </summary>
	public class PAY501 : System.Windows.Forms.Form
	{
		/// <summary>
		/// One-based index of the row RestoreData is working on. The worker writes it and
		/// timer1_Tick reads it.
		/// </summary>
		private int COUNTER;
		/// <summary>
		/// Number of data rows in the imported sheet, set at the start of RestoreData.
		/// </summary>
		private int TOTAL_COUNT;
		/// <summary>
		/// True from just before the worker starts until its finally block. timer1_Tick treats
		/// false as finished.
		/// </summary>
		private bool ISRUNNING;
		/// <summary>
		/// Null until the first import starts, which is why the close handler checks it first.
		/// </summary>
		private Thread thread;
		/// <summary>
		/// Chosen on the UI thread before the worker starts, read by RestoreData for every accepted
		/// row, and reset to false by both methods.
		/// </summary>
		private bool IS_DELETE_DETAIL;
		
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnBrowseO;
		private System.Windows.Forms.Button btnBrowseI;
		private System.Windows.Forms.TextBox txtFileNameO;
		private System.Windows.Forms.TextBox txtFileNameI;
		private System.Windows.Forms.RadioButton rbOutput;
		private System.Windows.Forms.RadioButton rbInput;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lbHoldOn1;
		private System.Windows.Forms.Timer timer1;
        private Label lbHoldOn2;
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public PAY501()
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			InitializeComponent();
		}

		private void PAY501_Load(object sender, System.EventArgs e)
		{
			// Checking rbInput fires rbInput_CheckedChanged, which enables the import controls and
			// disables the export ones.
			rbInput.Checked = true;
		}

		private void PAY501_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			// This flag is cleared on every close path, including the window's own close box, not
			// only btnExit.
			PAY002.Win501 = false;
			// The check is needed because closing before any import would otherwise dereference
			// null.
			if (thread != null) {
				thread.Abort();
			}
		}

		#region Button
		// btnSave, btnExit, btnBrowseI, btnBrowseO 將 Button 的 Click 設定一起到此
		private void Button_Click(object sender, System.EventArgs e)
		{
			// Each case matches the button's Name, so a renamed button falls into default and does
			// nothing.
			switch (((Button) sender).Name) 
			{
				// 執行
				// -----------------------------------------------------------
				case "btnSave":
					// For an import, the wait cursor covers only the checks and the thread start,
					// because btnSaveClickByThread returns at once. timer1_Tick then manages the
					// cursor. An export runs inside this span.
					this.Cursor = Cursors.WaitCursor;

					// 匯入
					if (rbInput.Checked)
					{
						// A false result, either an empty path or Cancel at the prompt, starts
						// nothing and leaves the table unchanged.
						if (btnSaveClickingByInput())
						{
							btnSaveClickByThread();
						}
					}
					else if (rbOutput.Checked)
					{
						if (btnSaveClickingByOutput())
						{
							btnSaveClickByOutput();
						}
					}

					this.Cursor = Cursors.Default;
					break;

					// 關閉
					// -----------------------------------------------------------
				case "btnExit":
					PAY002.Win501 = false;
					Close();
					break;

					// 選擇檔案路徑 - 匯入
					// -----------------------------------------------------------
				case "btnBrowseI":
					// Clearing the name keeps the designer's default text "openFileDialog1" from
					// appearing as the proposed file.
					openFileDialog1.FileName = "";
					openFileDialog1.Filter = "來源檔案(*.xls)|*.xls";
					if (openFileDialog1.ShowDialog() == DialogResult.OK)
					{
						txtFileNameI.Text = openFileDialog1.FileName;
					}
					break;

					// 選擇檔案路徑 - 匯出
					// -----------------------------------------------------------
				case "btnBrowseO":
					if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
					{
						txtFileNameO.Text = folderBrowserDialog1.SelectedPath;
					}
					break;
				
				default:
					break;
			}
		}
		#endregion

		#region btnSaveClicking
		// 檢核欄位檢查
		private bool btnSaveClickingByInput()
		{
			// Messages accumulate in sError, separated by "\n", and oFocus keeps the first failing
			// control, so more checks can be added in the same pattern.
			string sError = "";
			string sChr = "";
			Object oFocus = null;

			if(txtFileNameI.Text == "")
			{
				sError += sChr + "檔案位置不可為空白" ;   
				sChr = "\n";  
				if(oFocus==null) oFocus=txtFileNameI ;  
			}

			if (sError != "") 
			{
				PAY_LIB.ShowMessage(sError);
				PAY_LIB.SetFocus(oFocus);
				return false;
			}

			DataAccessBase DataBase = new DataAccessBase();
			string strSQL = "SELECT COUNT(CUSTNO) FROM [CUSTOMER]";
			Object objValue = null;
			// The count arrives as an object in objValue.
			DataBase.RunSQL(strSQL, "default", out objValue);
			
			IS_DELETE_DETAIL = false;
			// A nonzero customer count converts to true, so the prompt appears only when the table
			// already has rows. With an empty table the import simply inserts.
			if (Convert.ToBoolean(objValue))
			{
				DialogResult result = PAY_LIB.ConfirmMessageYesNoCancel("是否全數刪除現有客戶資料，重新匯入?\n\n注意：全數刪除客戶資料前，請先執行檔案備份。");
				if(result == DialogResult.Yes)
				{
					// Yes deletes every customer here on the UI thread, before the worker starts.
					// The delete stays even if the import later rejects every row.
					DataBase.RunSQL("DELETE FROM [CUSTOMER]");
				}
				else if(result == DialogResult.No)
				{
					// No keeps existing customers, but each accepted row first deletes the stored
					// customer with the same CUSTNO.
					IS_DELETE_DETAIL = true; // 刪除相同客戶編號的資料
				}
				else
				{
					return false; // 取消匯入動作
				}
			}

			// Reached either with an empty table or after Yes or No. Both lead to the worker being
			// started.
			return true;
		}

		// 檢核欄位檢查
		private bool btnSaveClickingByOutput()
		{
			string sError = "";
			string sChr = "";
			Object oFocus = null;

			// Only emptiness is checked. A missing folder surfaces later as an exception caught in
			// btnSaveClickByOutput.
			if(txtFileNameO.Text == "")
			{
				sError += sChr + "檔案位置不可為空白" ;   
				sChr = "\n";  
				if(oFocus==null) oFocus=txtFileNameO ;  
			}

			if (sError != "") 
			{
				PAY_LIB.ShowMessage(sError);
				PAY_LIB.SetFocus(oFocus);
				return false;
			}
		
			return true;
		}
		#endregion

		#region btnSaveClick
		private void btnSaveClickByThread()
		{
			// The worker reports progress only through COUNTER, TOTAL_COUNT and ISRUNNING. timer1
			// reads them on the UI thread to update the labels and buttons.
			thread = new Thread( new ThreadStart(btnSaveClickByInput) );

			this.Cursor = Cursors.WaitCursor;
			// Set before the first tick, which treats false as finished.
			ISRUNNING = true;
			thread.Start();
			timer1.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Runs on the worker thread started by btnSaveClickByThread.
		/// </summary>
		private void btnSaveClickByInput()
		{
			try
			{
				ISRUNNING = true;

				// The sheet is read from a copy under StartupPath\Tmp, so that folder must exist.
				// A file of the same name there is overwritten, and the copy is deleted once
				// ReadFile returns, even when it returns null.
				string strTmpFileName = Application.StartupPath + @"\Tmp\" + Path.GetFileName(txtFileNameI.Text);
				File.Copy(txtFileNameI.Text, strTmpFileName, true);
				DataTable MainTable = ReadFile(strTmpFileName);
				File.Delete(strTmpFileName);
				// ReadFile has already shown the database error before returning null. The finally
				// block still clears ISRUNNING.
				if (MainTable == null)
				{
					return;
				}

				// Error kinds in the order RestoreData checks them: duplicate ID, giro check,
				// account-office check, account-number check, giro payment without a giro number,
				// and passbook payment with a missing office or number.
				ArrayList ErrFormatList1 = new ArrayList();
				ArrayList ErrFormatList2 = new ArrayList();
				ArrayList ErrFormatList3 = new ArrayList();
				ArrayList ErrFormatList4 = new ArrayList();
				ArrayList ErrFormatList5 = new ArrayList();
				ArrayList ErrFormatList6 = new ArrayList();
				
				int iSuccess = 0;
				if (RestoreData(MainTable, ErrFormatList1, ErrFormatList2, ErrFormatList3, ErrFormatList4, ErrFormatList5, ErrFormatList6, ref iSuccess))
				{
					// ReadFile already removed the title row, so Rows.Count is the number of data
					// rows.
					if (MainTable.Rows.Count == iSuccess)
					{
						PAY_LIB.ShowMessage("本次執行成功 " + iSuccess .ToString()+ " 筆。", MessageBoxIcon.Information);
					}
					else
					{
						// Example: for 10 rows with 7 committed, ERROR_COUNT is 3. The list totals
						// can differ from that, because a repeated ID is listed once and database
						// rejections are not listed.
						ErrMsgForm frm = new ErrMsgForm();
						frm.TITLE = this.Text;
						frm.SUCCESS_COUNT = iSuccess;
						frm.ERROR_COUNT = MainTable.Rows.Count - iSuccess;

						if (ErrFormatList1.Count != 0)
						{
							string strSep = "";
							frm.TYPE1_MSG = "客戶編號重複";
							frm.TYPE1_COUNT = ErrFormatList1.Count;
							// IDs are joined with "、", e.g. A01 and A02 give "A01、A02".
							for (int i = 0; i < ErrFormatList1.Count; i++)
							{
								frm.TYPE1_CONTENT += strSep + ErrFormatList1[i];
								strSep = "、";
							}
						}

						// The first row with an ID fails at most one check before continue, so an
						// ID appears in at most one of lists 2 to 6. It can also be in list 1 if a
						// later row repeats it.
						if (ErrFormatList2.Count != 0)
						{
							string strSep = "";
							frm.TYPE2_MSG = "劃撥帳號檢核錯誤的客戶編號";
							frm.TYPE2_COUNT = ErrFormatList2.Count;
							for (int i = 0; i < ErrFormatList2.Count; i++)
							{
								frm.TYPE2_CONTENT += strSep + ErrFormatList2[i];
								strSep = "、";
							}
						}

						if (ErrFormatList3.Count != 0)
						{
							string strSep = "";
							frm.TYPE3_MSG = "立帳局號檢核錯誤的客戶編號";
							frm.TYPE3_COUNT = ErrFormatList3.Count;
							for (int i = 0; i < ErrFormatList3.Count; i++)
							{
								frm.TYPE3_CONTENT += strSep + ErrFormatList3[i];
								strSep = "、";
							}
						}

						if (ErrFormatList4.Count != 0)
						{
							string strSep = "";
							frm.TYPE4_MSG = "存簿帳號檢核錯誤的客戶編號";
							frm.TYPE4_COUNT = ErrFormatList4.Count;
							for (int i = 0; i < ErrFormatList4.Count; i++)
							{
								frm.TYPE4_CONTENT += strSep + ErrFormatList4[i];
								strSep = "、";
							}
						}

						if (ErrFormatList5.Count != 0)
						{
							string strSep = "";
							frm.TYPE5_MSG = "付款別為劃撥但劃撥帳號為空白的客戶編號";
							frm.TYPE5_COUNT = ErrFormatList5.Count;
							for (int i = 0; i < ErrFormatList5.Count; i++)
							{
								frm.TYPE5_CONTENT += strSep + ErrFormatList5[i];
								strSep = "、";
							}
						}

						if (ErrFormatList6.Count != 0)
						{
							string strSep = "";
							frm.TYPE6_MSG = "付款別為存簿但立帳局號或存簿帳號為空白的客戶編號";
							frm.TYPE6_COUNT = ErrFormatList6.Count;
							for (int i = 0; i < ErrFormatList6.Count; i++)
							{
								frm.TYPE6_CONTENT += strSep + ErrFormatList6[i];
								strSep = "、";
							}
						}

						frm.ShowDialog(); 
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				PAY_LIB.ShowMessage(ex.Message);
			}
			finally
			{
				// This runs on every exit, including early returns and errors, so the timer always
				// sees the end of the run.
				ISRUNNING = false;
			}
		}

		private void btnSaveClickByOutput()
		{
			try
			{
				// The date string becomes part of the file name, so a second export with the same
				// date string reaches the overwrite prompt below.
				string sNow = PAY_LIB.GetSystemDateTime(SystemDateTimeType.ChineseDate);
				string strFileName = PAY_LIB.AddSlash(txtFileNameO.Text) + "CUSTOMER_" + sNow + ".xls";

				// 檢查檔案是否存在
				if (File.Exists(strFileName))
				{
					// Declining returns before the existing file is touched.
					if (!PAY_LIB.ConfirmMessage(MessageBySystem.FileExist))
 					{
						return;
					}
				}
				// Deleting a missing file does not throw. The template Tmp\CUSTOMER_Tmp.xls must
				// exist and hold the CustomerData area written below.
				File.Delete(strFileName);
				File.Copy(Application.StartupPath + @"\Tmp\CUSTOMER_Tmp.xls", strFileName, true);

				// Rows come back in CUSTNO order, so the exported sheet is sorted by customer
				// number.
				DataTable MainTable = GetCustomerInfo();
				if (WriteFile(MainTable, strFileName))
				{
					// WriteFile shows its own error and returns false when the commit fails, so
					// the completion message appears only on success.
					btnSaveClickedByOutput();
				}
			}
			catch (Exception ex)
			{
				PAY_LIB.ShowMessage(ex.Message);
			}
		}

		private void btnSaveClickedByOutput()
		{
			PAY_LIB.ShowMessage("檔案匯出完成");
		}
		#endregion

		private void rbInput_CheckedChanged(object sender, System.EventArgs e)
		{
			txtFileNameI.Enabled = true;
			btnBrowseI.Enabled = true;
			txtFileNameO.Enabled = false;
			btnBrowseO.Enabled = false;
		}

		private void rbOutput_CheckedChanged(object sender, System.EventArgs e)
		{
			txtFileNameI.Enabled = false;
			btnBrowseI.Enabled = false;
			txtFileNameO.Enabled = true;
			btnBrowseO.Enabled = true;
		}

		/// <summary>
		/// The designer sets no Interval, so the Windows Forms default tick applies. This handler
		/// runs on the UI thread and only reads the fields the worker writes.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			lbHoldOn1.Visible = true;
			// The count label appears only after the first row is counted, so "0 / 0" is not shown
			// while the file is being copied and read.
			if (COUNTER > 0)
			{
				lbHoldOn2.Visible = true;
			}
			// The text is refreshed on every tick, even while the label is hidden.
			lbHoldOn2.Text = COUNTER.ToString() + " / " + TOTAL_COUNT.ToString();

			if (ISRUNNING == false)
			{
				btnSave.Enabled = true;
				rbOutput.Enabled = true;
				btnBrowseI.Enabled = true;
				timer1.Enabled = false;

				lbHoldOn1.Visible = false;
				lbHoldOn2.Visible = false;
				// Counters go back to zero so the next run's label does not start from the last
				// totals.
				COUNTER = 0;
				TOTAL_COUNT = 0;

				thread.Abort();
				this.Cursor = Cursors.Default;
			}
			else
			{
				// While the worker runs, Save, the export option and the import browser stay
				// disabled, so a second import cannot start.
				btnSave.Enabled = false;
				rbOutput.Enabled = false;
				btnBrowseI.Enabled = false;
				this.Cursor = Cursors.WaitCursor;
			}
		}

		// 取得客戶資料
		private DataTable GetCustomerInfo()
		{
			string strSQL = "SELECT * FROM [CUSTOMER] ORDER BY CUSTNO";

			DataAccessBase DataBase = new DataAccessBase();
			// 回傳 DataTable
			return DataBase.RunSQL(strSQL, "Table1", "default");
		}

		private bool WriteFile(DataTable MainTable, string strFileName)
		{
			// HDR=NO and no column list mean the values fill the template's columns by position.
			// The VALUES order must match the template's 11 columns.
			DataAccessBase DataBase = new DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFileName + ";Extended Properties='Excel 8.0;HDR=NO;'");
			
			string strSQL = "INSERT INTO CustomerData VALUES (@CUSTNO, @CUSTNAME, @IDNO, @CASE, @GIRONO, @TELNO, @ACCTOFF, @ACCTNO, @ADDRESS, @TIME, @DELMARK)";
			// Each value goes into one parameter set per row. GIRONO is left-padded with spaces to
			// 8 characters, and ACCTOFF and ACCTNO to 7, e.g. "123" becomes four spaces followed
			// by "123".
			for (int i = 0; i < MainTable.Rows.Count; i++)
			{
				OleDbParameter[] paras = {  
											 new OleDbParameter("@CUSTNO", PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNO"]))
											,new OleDbParameter("@CUSTNAME", PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNAME"]))
											,new OleDbParameter("@IDNO", PAY_LIB.GetStringValue(MainTable.Rows[i]["IDNO"]))
											,new OleDbParameter("@CASE", PAY_LIB.GetStringValue(MainTable.Rows[i]["CASE"]))
											,new OleDbParameter("@GIRONO", PAY_LIB.GetStringValue(MainTable.Rows[i]["GIRONO"]).PadLeft(8, ' '))
											,new OleDbParameter("@TELNO", PAY_LIB.ReplacePhoneFormat(PAY_LIB.GetStringValue(MainTable.Rows[i]["TELNO"])))
											,new OleDbParameter("@ACCTOFF", PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTOFF"]).PadLeft(7, ' '))
											,new OleDbParameter("@ACCTNO", PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTNO"]).PadLeft(7, ' '))
											,new OleDbParameter("@ADDRESS", PAY_LIB.GetStringValue(MainTable.Rows[i]["ADDRESS"]))
											,new OleDbParameter("@TIME", PAY_LIB.GetStringValue(MainTable.Rows[i]["TIME"]))
											,new OleDbParameter("@DELMARK", PAY_LIB.GetBooleanStr(MainTable.Rows[i]["DELMARK"]))
										};
				// The false flag queues this insert without committing it.
				DataBase.Transaction(strSQL, paras, false, "");
			}
			// Each row is queued uncommitted, and this call with no SQL commits them all. ErrorMsg
			// is checked only after that commit.
			DataBase.Transaction(null, null, true, "");
			if (DataBase.ErrorMsg != "")
			{
				PAY_LIB.ShowMessage(DataBase.ErrorMsg);
				return false;
			}
			return true;
		}
    
		/// <summary>
		/// Jet's HDR setting is left at its default, so the sheet's first row supplies the column
		/// names. RestoreData looks up columns by the CUSTOMER field names, so a sheet whose first
		/// header is not the title must already use those names.
		/// </summary>
		private DataTable ReadFile(string strFileName)
		{
			// IMEX=1 makes Jet read mixed-type columns as text, so numeric-looking account numbers
			// arrive as strings.
			DataAccessBase DataBase = new DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFileName + ";Extended Properties='Excel 8.0;IMEX=1;'");
			
			string strSQL = "SELECT * FROM [CustomerData$]";
			DataTable MainTable = DataBase.RunSQL(strSQL, "Table1", "");
			// Read failures are reported through ErrorMsg, not as an exception, so the empty check
			// is what catches them.
			if (DataBase.ErrorMsg != "")
			{
				PAY_LIB.ShowMessage(DataBase.ErrorMsg);
				return null;
			}

			// 去除標題
			if (MainTable.Columns[0].ColumnName == "客戶基本資料")
			{
				// The first data row is dropped and the 11 columns are renamed by position. The
				// sheet therefore needs at least 11 columns, in the template's order.
				MainTable.Rows.RemoveAt(0);
				MainTable.Columns[0].ColumnName = "CUSTNO";
				MainTable.Columns[1].ColumnName = "CUSTNAME";
				MainTable.Columns[2].ColumnName = "IDNO";
				MainTable.Columns[3].ColumnName = "CASE";
				MainTable.Columns[4].ColumnName = "GIRONO";
				MainTable.Columns[5].ColumnName = "TELNO";
				MainTable.Columns[6].ColumnName = "ACCTOFF";
				MainTable.Columns[7].ColumnName = "ACCTNO";
				MainTable.Columns[8].ColumnName = "ADDRESS";
				MainTable.Columns[9].ColumnName = "TIME";
				MainTable.Columns[10].ColumnName = "DELMARK";
			}

			return MainTable;
		}

		/// <summary>
		/// Validates each row in sheet order and commits each accepted row on its own. An earlier
		/// row stays stored even if a later one fails.
		/// </summary>
		private bool RestoreData(DataTable MainTable, ArrayList ErrFormatList1, ArrayList ErrFormatList2, ArrayList ErrFormatList3, ArrayList ErrFormatList4, ArrayList ErrFormatList5, ArrayList ErrFormatList6, ref int iSuccess)
		{
			string strSQL = "";
			// TOTAL_COUNT counts every row, including ones that are later rejected.
			TOTAL_COUNT = MainTable.Rows.Count;
			DataAccessBase DataBase = new DataAccessBase();

			ArrayList arrKeys = new ArrayList();
			for (int i = 0; i < MainTable.Rows.Count; i++)
			{
				// Set before any check, so rows that are rejected still advance the progress
				// label.
				COUNTER = i + 1;

				// The ID is cut to 16 characters before the duplicate check. Two IDs that differ
				// only after character 16 therefore count as duplicates.
				string sCustno = SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNO"]), 16);
				// Dashes are stripped before checking and storing, e.g. "1234-5678" becomes
				// "12345678".
				string sGiroNo = PAY_LIB.GetStringValue(MainTable.Rows[i]["GIRONO"]).Replace("-", "");
				string sAcctOff = PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTOFF"]).Replace("-", "");
				string sAcctNo = PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTNO"]).Replace("-", "");
				// Only the first character is used, upper-cased. Anything but "G", including
				// empty, is treated as passbook and needs both ACCTOFF and ACCTNO.
				string sCase = SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["CASE"]), 1).ToUpper();

				// The first row with an ID is processed and later rows with that ID are rejected.
				// The ID is listed once, but every dropped row still counts in ERROR_COUNT.
				if (arrKeys.Contains(sCustno))
				{
					// 錯誤訊息：客戶編號重複
					if (!ErrFormatList1.Contains(sCustno))
					{
						ErrFormatList1.Add(sCustno);
					}
					continue;
				}

				// The key is recorded before validation, so a row that fails a check still makes
				// later rows with its ID count as duplicates.
				arrKeys.Add(sCustno);

				// 若是郵政劃撥帳號且有值才需檢查
				if (sGiroNo != "" && !PAY_LIB.CheckGiroNo(sGiroNo))
				{
					// 錯誤訊息：劃撥帳號檢核錯誤
					ErrFormatList2.Add(sCustno);
					continue;
				}

				// 若「立帳局號」且有值才需檢查
				if (sAcctOff != "" && !PAY_LIB.CheckAcctNo(sAcctOff))
				{
					// 錯誤訊息：立帳局號檢核錯誤
					ErrFormatList3.Add(sCustno);
					continue;
				}

				// 若「存簿帳號」且有值才需檢查
				if (sAcctNo != "" && !PAY_LIB.CheckAcctNo(sAcctNo))
				{
					// 錯誤訊息：存簿帳號檢核錯誤
					ErrFormatList4.Add(sCustno);
					continue;
				}

				// 付款別為劃撥
				if (sCase == "G")
				{
					// 劃撥帳號為空
					if (sGiroNo == "")
					{
						// 錯誤訊息：付款別為劃撥但劃撥帳號為空白
						ErrFormatList5.Add(sCustno);
						continue;
					}
				}
				// 付款別為存簿
				else 
				{
					// 立帳局號或存簿帳號任一為空
					if (sAcctOff == "" || sAcctNo == "")
					{
						// 錯誤訊息：付款別為存簿但立帳局號或存簿帳號為空白
						ErrFormatList6.Add(sCustno);
						continue;
					}
				}

				// 刪除原有的客戶檔資料
				if (IS_DELETE_DETAIL)
				{
					strSQL = "DELETE FROM [CUSTOMER] WHERE CUSTNO=@CUSTNO";

					OleDbParameter[] sqlPara1 = {
													 new OleDbParameter("@CUSTNO", sCustno)															
												};
					// The delete is queued without committing and goes through together with the
					// insert commit below.
					DataBase.Transaction(strSQL, sqlPara1, false, "");
				}

				// 存客戶檔
				strSQL = "INSERT INTO [CUSTOMER] (CUSTNO, CUSTNAME, IDNO, [CASE], GIRONO, ACCTOFF, ACCTNO, TELNO, ADDRESS, [TIME], DELMARK) VALUES (@CUSTNO, @CUSTNAME, @IDNO, @CASE, @GIRONO, @ACCTOFF, @ACCTNO, @TELNO, @ADDRESS, @TIME, @DELMARK)";

				// Fields are cut to the column widths 12, 10, 13, 60 and 5. GIRONO, ACCTOFF and
				// ACCTNO are not cut.
				OleDbParameter[] sqlPara = {
											 new OleDbParameter("@CUSTNO", sCustno)
											,new OleDbParameter("@CUSTNAME", SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNAME"]), 12))
											,new OleDbParameter("@IDNO", SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["IDNO"]), 10))
											,new OleDbParameter("@CASE", sCase)
											,new OleDbParameter("@GIRONO", sGiroNo)
											,new OleDbParameter("@ACCTOFF", sAcctOff)
											,new OleDbParameter("@ACCTNO", sAcctNo)
											,new OleDbParameter("@TELNO", SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["TELNO"]), 13))
											,new OleDbParameter("@ADDRESS", SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["ADDRESS"]), 60))
											,new OleDbParameter("@TIME", SubstringLen(PAY_LIB.GetStringValue(MainTable.Rows[i]["TIME"]), 5))
											,new OleDbParameter("@DELMARK", PAY_LIB.GetBooleanValue(MainTable.Rows[i]["DELMARK"]))
									};

				// The true flag commits this row's insert, together with any delete queued above
				// for the same CUSTNO.
				DataBase.Transaction(strSQL, sqlPara, true, "");
				// Only a successful commit counts. A row refused by the database joins no error
				// list but is still counted as an error.
				if (DataBase.ErrorMsg == "")
				{
					iSuccess++;
				}
			}
			DataBase = null;
			// Reset here as well as in btnSaveClickingByInput, so a later import never inherits
			// the No choice.
			IS_DELETE_DETAIL = false;
			return true;
		}

		/// <summary>
		/// Returns val unchanged when it fits, else the first len characters, e.g. ("ABCDEFG", 5)
		/// gives "ABCDE". val must not be null.
		/// </summary>
		private string SubstringLen(string val, int len)
		{
			if (val.Length <= len)
			{
				return val;
			}

			return val.Substring(0, len);
		}
    
		#region 設計工具產生的程式碼
		/// <summary>
		/// 清理任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY501));
			this.label3 = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.btnExit = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnBrowseO = new System.Windows.Forms.Button();
			this.btnBrowseI = new System.Windows.Forms.Button();
			this.txtFileNameO = new System.Windows.Forms.TextBox();
			this.txtFileNameI = new System.Windows.Forms.TextBox();
			this.rbOutput = new System.Windows.Forms.RadioButton();
			this.rbInput = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lbHoldOn1 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.lbHoldOn2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.Color.Navy;
			this.label3.Location = new System.Drawing.Point(43, 363);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 12);
			this.label3.TabIndex = 59;
			this.label3.Text = "檔案位置：";
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "請選擇檔案匯出存放資料夾";
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.Navy;
			this.label2.Location = new System.Drawing.Point(43, 123);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 12);
			this.label2.TabIndex = 58;
			this.label2.Text = "檔案位置：";
			// 
			// btnExit
			// 
			this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnExit.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.btnExit.Location = new System.Drawing.Point(279, 407);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 23);
			this.btnExit.TabIndex = 57;
			this.btnExit.Text = "離開";
			this.btnExit.UseVisualStyleBackColor = false;
			this.btnExit.Click += new System.EventHandler(this.Button_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			this.openFileDialog1.Title = "請選擇欲匯入的檔案";
			// 
			// btnSave
			// 
			this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnSave.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.btnSave.Location = new System.Drawing.Point(198, 407);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 56;
			this.btnSave.Text = "確定";
			this.btnSave.UseVisualStyleBackColor = false;
			this.btnSave.Click += new System.EventHandler(this.Button_Click);
			// 
			// btnBrowseO
			// 
			this.btnBrowseO.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnBrowseO.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.btnBrowseO.Location = new System.Drawing.Point(481, 359);
			this.btnBrowseO.Name = "btnBrowseO";
			this.btnBrowseO.Size = new System.Drawing.Size(40, 23);
			this.btnBrowseO.TabIndex = 55;
			this.btnBrowseO.Text = "瀏覽";
			this.btnBrowseO.UseVisualStyleBackColor = false;
			this.btnBrowseO.Click += new System.EventHandler(this.Button_Click);
			// 
			// btnBrowseI
			// 
			this.btnBrowseI.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnBrowseI.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.btnBrowseI.Location = new System.Drawing.Point(481, 119);
			this.btnBrowseI.Name = "btnBrowseI";
			this.btnBrowseI.Size = new System.Drawing.Size(40, 23);
			this.btnBrowseI.TabIndex = 54;
			this.btnBrowseI.Text = "瀏覽";
			this.btnBrowseI.UseVisualStyleBackColor = false;
			this.btnBrowseI.Click += new System.EventHandler(this.Button_Click);
			// 
			// txtFileNameO
			// 
			this.txtFileNameO.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.txtFileNameO.ForeColor = System.Drawing.Color.Navy;
			this.txtFileNameO.Location = new System.Drawing.Point(114, 360);
			this.txtFileNameO.Name = "txtFileNameO";
			this.txtFileNameO.Size = new System.Drawing.Size(367, 22);
			this.txtFileNameO.TabIndex = 53;
			// 
			// txtFileNameI
			// 
			this.txtFileNameI.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.txtFileNameI.ForeColor = System.Drawing.Color.Navy;
			this.txtFileNameI.Location = new System.Drawing.Point(114, 120);
			this.txtFileNameI.Name = "txtFileNameI";
			this.txtFileNameI.Size = new System.Drawing.Size(367, 22);
			this.txtFileNameI.TabIndex = 52;
			// 
			// rbOutput
			// 
			this.rbOutput.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.rbOutput.AutoSize = true;
			this.rbOutput.ForeColor = System.Drawing.Color.Navy;
			this.rbOutput.Location = new System.Drawing.Point(27, 332);
			this.rbOutput.Name = "rbOutput";
			this.rbOutput.Size = new System.Drawing.Size(59, 16);
			this.rbOutput.TabIndex = 51;
			this.rbOutput.TabStop = true;
			this.rbOutput.Text = "匯出：";
			this.rbOutput.UseVisualStyleBackColor = true;
			this.rbOutput.CheckedChanged += new System.EventHandler(this.rbOutput_CheckedChanged);
			// 
			// rbInput
			// 
			this.rbInput.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.rbInput.AutoSize = true;
			this.rbInput.ForeColor = System.Drawing.Color.Navy;
			this.rbInput.Location = new System.Drawing.Point(27, 90);
			this.rbInput.Name = "rbInput";
			this.rbInput.Size = new System.Drawing.Size(59, 16);
			this.rbInput.TabIndex = 50;
			this.rbInput.TabStop = true;
			this.rbInput.Text = "匯入：";
			this.rbInput.UseVisualStyleBackColor = true;
			this.rbInput.CheckedChanged += new System.EventHandler(this.rbInput_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label1.Font = new System.Drawing.Font("新細明體", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.label1.ForeColor = System.Drawing.Color.Navy;
			this.label1.Location = new System.Drawing.Point(0, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(554, 22);
			this.label1.TabIndex = 49;
			this.label1.Text = "客戶基本資料匯入匯出";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label8
			// 
			this.label8.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label8.AutoSize = true;
			this.label8.ForeColor = System.Drawing.Color.Navy;
			this.label8.Location = new System.Drawing.Point(43, 240);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(293, 12);
			this.label8.TabIndex = 63;
			this.label8.Text = "選擇檔案位置後，按確定匯出範本檔案，再進行編輯。";
			// 
			// label7
			// 
			this.label7.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.Color.Navy;
			this.label7.Location = new System.Drawing.Point(43, 220);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(173, 12);
			this.label7.TabIndex = 62;
			this.label7.Text = "建議您先行使用『匯出』功能；";
			// 
			// label6
			// 
			this.label6.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label6.AutoSize = true;
			this.label6.ForeColor = System.Drawing.Color.Navy;
			this.label6.Location = new System.Drawing.Point(43, 200);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(245, 12);
			this.label6.TabIndex = 61;
			this.label6.Text = "匯入檔案的格式錯誤，會導致資料無法匯入。";
			// 
			// label5
			// 
			this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label5.AutoSize = true;
			this.label5.ForeColor = System.Drawing.Color.Navy;
			this.label5.Location = new System.Drawing.Point(43, 180);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(65, 12);
			this.label5.TabIndex = 60;
			this.label5.Text = "匯入說明：";
			// 
			// lbHoldOn1
			// 
			this.lbHoldOn1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lbHoldOn1.AutoSize = true;
			this.lbHoldOn1.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.lbHoldOn1.ForeColor = System.Drawing.Color.Red;
			this.lbHoldOn1.Location = new System.Drawing.Point(182, 279);
			this.lbHoldOn1.Name = "lbHoldOn1";
			this.lbHoldOn1.Size = new System.Drawing.Size(128, 16);
			this.lbHoldOn1.TabIndex = 64;
			this.lbHoldOn1.Text = "檔案匯入中..........";
			this.lbHoldOn1.Visible = false;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// lbHoldOn2
			// 
			this.lbHoldOn2.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lbHoldOn2.AutoSize = true;
			this.lbHoldOn2.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.lbHoldOn2.ForeColor = System.Drawing.Color.Red;
			this.lbHoldOn2.Location = new System.Drawing.Point(307, 279);
			this.lbHoldOn2.Name = "lbHoldOn2";
			this.lbHoldOn2.Size = new System.Drawing.Size(88, 16);
			this.lbHoldOn2.TabIndex = 65;
			this.lbHoldOn2.Text = "[lbHoldOn2]";
			this.lbHoldOn2.Visible = false;
			// 
			// PAY501
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.ClientSize = new System.Drawing.Size(550, 455);
			this.Controls.Add(this.lbHoldOn2);
			this.Controls.Add(this.lbHoldOn1);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnBrowseO);
			this.Controls.Add(this.btnBrowseI);
			this.Controls.Add(this.txtFileNameO);
			this.Controls.Add(this.txtFileNameI);
			this.Controls.Add(this.rbOutput);
			this.Controls.Add(this.rbInput);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PAY501";
			this.Text = "客戶基本資料匯入匯出";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.PAY501_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PAY501_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
