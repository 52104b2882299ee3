/*
 * Imports and exports per-payment-date customer payout entries between the RECEIPT table and Excel
 * sheets named ReceiptData, reading and writing the sheet through the Jet OLE DB provider and the
 * database through DataAccessBase. An import is first checked on the UI thread. That step copies
 * the chosen file under Tmp, maps its item name to an item number, asks before replacing stored
 * entries and asks for the income month kept in RECIMNTH. A worker thread then reads the copy,
 * deletes the stored entries for that date and item, checks each row against the active customers
 * and inserts the valid ones, while timer1 polls COUNTER, TOTAL_COUNT and ISRUNNING on the UI
 * thread to show progress and restore the controls. An export runs on the UI thread: it copies the
 * RECEIPT_Tmp.xls template, fills it with stored entries or a blank customer list, and writes a
 * header row whose item-name cell the import reads back.
 */
#region 系統引用
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Collections.Specialized;
using System.IO;
using PELDERIX.Library.DataAccess;
#endregion

namespace PAY
{
	/// <summary>
	/// Win202 的摘要描述。
	/// </summary>
	public class PAY202 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns timer1, which is created with this container, so disposing the container in Dispose
		/// also disposes the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ComboBox cmbReciDay;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.MonthCalendar monthCalendar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rbOutput;
        private System.Windows.Forms.RadioButton rbInput;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnBrowseO;
        private System.Windows.Forms.Button btnBrowseI;
        private System.Windows.Forms.TextBox txtFileNameO;
        private System.Windows.Forms.TextBox txtFileNameI;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbItem;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lbHoldOn1;
        private System.Windows.Forms.Label lbHoldOn2;
        /// <summary>
        /// 1-based number of the imported row the worker is processing; written in RestoreData,
        /// shown by timer1_Tick and reset to 0 there once the import ends.
        /// </summary>
        private int COUNTER = 0;
        /// <summary>
        /// Row count of the imported sheet after ReadFile drops its header rows; the divisor in the
        /// progress label.
        /// </summary>
        private int TOTAL_COUNT = 0;
        /// <summary>
        /// True while an import is in progress; the worker's finally block clears it, and that is
        /// the signal timer1_Tick waits for before restoring the form.
        /// </summary>
        private bool ISRUNNING = false;
        /// <summary>
        /// Income month typed by the user during import checks; copied into every inserted RECEIPT
        /// row and cleared when RestoreData finishes.
        /// </summary>
        private string RECIMNTH = "";
        /// <summary>
        /// Worker of the latest import; replaced on each start and aborted when the form closes or
        /// when timer1_Tick sees the import has ended.
        /// </summary>
        Thread thread;

		public PAY202()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only when called through Dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY202));
            this.label8 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.cmbReciDay = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.monthCalendar = new System.Windows.Forms.MonthCalendar();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rbOutput = new System.Windows.Forms.RadioButton();
            this.rbInput = new System.Windows.Forms.RadioButton();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnBrowseO = new System.Windows.Forms.Button();
            this.btnBrowseI = new System.Windows.Forms.Button();
            this.txtFileNameO = new System.Windows.Forms.TextBox();
            this.txtFileNameI = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbItem = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lbHoldOn1 = new System.Windows.Forms.Label();
            this.lbHoldOn2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.Navy;
            this.label8.Location = new System.Drawing.Point(43, 390);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(497, 12);
            this.label8.TabIndex = 61;
            this.label8.Text = "付款日期空白、付款項目空白、選擇檔案位置後，按確定匯出範本檔案，再進行編輯代發資料";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Title = "請選擇欲匯入的檔案";
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.Navy;
            this.label7.Location = new System.Drawing.Point(43, 370);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(173, 12);
            this.label7.TabIndex = 60;
            this.label7.Text = "建議您先行使用『匯出』功能；";
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Navy;
            this.label6.Location = new System.Drawing.Point(43, 350);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(245, 12);
            this.label6.TabIndex = 59;
            this.label6.Text = "匯入檔案的格式錯誤，會導致資料無法匯入。";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Navy;
            this.label5.Location = new System.Drawing.Point(43, 330);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 58;
            this.label5.Text = "匯入說明：";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "請選擇檔案匯出存放資料夾";
            // 
            // cmbReciDay
            // 
            this.cmbReciDay.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmbReciDay.ForeColor = System.Drawing.Color.Navy;
            this.cmbReciDay.FormattingEnabled = true;
            this.cmbReciDay.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.cmbReciDay.Location = new System.Drawing.Point(114, 521);
            this.cmbReciDay.MaxLength = 7;
            this.cmbReciDay.Name = "cmbReciDay";
            this.cmbReciDay.Size = new System.Drawing.Size(90, 20);
            this.cmbReciDay.TabIndex = 20;
            this.cmbReciDay.Leave += new System.EventHandler(this.cmbReciDay_Leave);
            this.cmbReciDay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbReciDay_KeyPress);
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Navy;
            this.label4.Location = new System.Drawing.Point(43, 524);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 56;
            this.label4.Text = "付款日期：";
            // 
            // monthCalendar
            // 
            this.monthCalendar.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.monthCalendar.Location = new System.Drawing.Point(136, 90);
            this.monthCalendar.Name = "monthCalendar";
            this.monthCalendar.TabIndex = 55;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Navy;
            this.label3.Location = new System.Drawing.Point(43, 584);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 54;
            this.label3.Text = "檔案位置：";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Navy;
            this.label2.Location = new System.Drawing.Point(43, 283);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 53;
            this.label2.Text = "檔案位置：";
            // 
            // rbOutput
            // 
            this.rbOutput.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.rbOutput.AutoSize = true;
            this.rbOutput.ForeColor = System.Drawing.Color.Navy;
            this.rbOutput.Location = new System.Drawing.Point(27, 489);
            this.rbOutput.Name = "rbOutput";
            this.rbOutput.Size = new System.Drawing.Size(59, 16);
            this.rbOutput.TabIndex = 10;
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
            this.rbInput.TabIndex = 10;
            this.rbInput.TabStop = true;
            this.rbInput.Text = "匯入：";
            this.rbInput.UseVisualStyleBackColor = true;
            this.rbInput.CheckedChanged += new System.EventHandler(this.rbInput_CheckedChanged);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnExit.Location = new System.Drawing.Point(279, 628);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 51;
            this.btnExit.Text = "離開";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnSave.Location = new System.Drawing.Point(198, 628);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 50;
            this.btnSave.Text = "確定";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnBrowseO
            // 
            this.btnBrowseO.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnBrowseO.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnBrowseO.Location = new System.Drawing.Point(481, 580);
            this.btnBrowseO.Name = "btnBrowseO";
            this.btnBrowseO.Size = new System.Drawing.Size(40, 23);
            this.btnBrowseO.TabIndex = 24;
            this.btnBrowseO.Text = "瀏覽";
            this.btnBrowseO.UseVisualStyleBackColor = false;
            this.btnBrowseO.Click += new System.EventHandler(this.Button_Click);
            // 
            // btnBrowseI
            // 
            this.btnBrowseI.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnBrowseI.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnBrowseI.Location = new System.Drawing.Point(481, 279);
            this.btnBrowseI.Name = "btnBrowseI";
            this.btnBrowseI.Size = new System.Drawing.Size(40, 23);
            this.btnBrowseI.TabIndex = 11;
            this.btnBrowseI.Text = "瀏覽";
            this.btnBrowseI.UseVisualStyleBackColor = false;
            this.btnBrowseI.Click += new System.EventHandler(this.Button_Click);
            // 
            // txtFileNameO
            // 
            this.txtFileNameO.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtFileNameO.ForeColor = System.Drawing.Color.Navy;
            this.txtFileNameO.Location = new System.Drawing.Point(114, 581);
            this.txtFileNameO.Name = "txtFileNameO";
            this.txtFileNameO.Size = new System.Drawing.Size(367, 22);
            this.txtFileNameO.TabIndex = 23;
            // 
            // txtFileNameI
            // 
            this.txtFileNameI.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtFileNameI.ForeColor = System.Drawing.Color.Navy;
            this.txtFileNameI.Location = new System.Drawing.Point(114, 280);
            this.txtFileNameI.Name = "txtFileNameI";
            this.txtFileNameI.Size = new System.Drawing.Size(367, 22);
            this.txtFileNameI.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.Font = new System.Drawing.Font("新細明體", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(0, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(552, 22);
            this.label1.TabIndex = 44;
            this.label1.Text = "每次代發資料匯入匯出";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.Navy;
            this.label9.Location = new System.Drawing.Point(43, 554);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 62;
            this.label9.Text = "付款項目：";
            // 
            // cmbItem
            // 
            this.cmbItem.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmbItem.ForeColor = System.Drawing.Color.Navy;
            this.cmbItem.FormattingEnabled = true;
            this.cmbItem.Location = new System.Drawing.Point(114, 551);
            this.cmbItem.Name = "cmbItem";
            this.cmbItem.Size = new System.Drawing.Size(200, 20);
            this.cmbItem.TabIndex = 21;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lbHoldOn1
            // 
            this.lbHoldOn1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbHoldOn1.AutoSize = true;
            this.lbHoldOn1.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lbHoldOn1.ForeColor = System.Drawing.Color.Red;
            this.lbHoldOn1.Location = new System.Drawing.Point(182, 434);
            this.lbHoldOn1.Name = "lbHoldOn1";
            this.lbHoldOn1.Size = new System.Drawing.Size(128, 16);
            this.lbHoldOn1.TabIndex = 65;
            this.lbHoldOn1.Text = "檔案匯入中..........";
            this.lbHoldOn1.Visible = false;
            // 
            // lbHoldOn2
            // 
            this.lbHoldOn2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbHoldOn2.AutoSize = true;
            this.lbHoldOn2.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lbHoldOn2.ForeColor = System.Drawing.Color.Red;
            this.lbHoldOn2.Location = new System.Drawing.Point(307, 434);
            this.lbHoldOn2.Name = "lbHoldOn2";
            this.lbHoldOn2.Size = new System.Drawing.Size(88, 16);
            this.lbHoldOn2.TabIndex = 66;
            this.lbHoldOn2.Text = "[lbHoldOn2]";
            this.lbHoldOn2.Visible = false;
            // 
            // PAY202
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(550, 683);
            this.Controls.Add(this.lbHoldOn2);
            this.Controls.Add(this.lbHoldOn1);
            this.Controls.Add(this.cmbItem);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbReciDay);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.monthCalendar);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rbOutput);
            this.Controls.Add(this.rbInput);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnBrowseO);
            this.Controls.Add(this.btnBrowseI);
            this.Controls.Add(this.txtFileNameO);
            this.Controls.Add(this.txtFileNameI);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PAY202";
            this.Text = "每次代發資料匯入匯出";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.PAY202_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PAY202_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
		//載入
		private void PAY202_Load(object sender, System.EventArgs e)
		{
            // Checking the radio button raises rbInput_CheckedChanged, so the form opens with the
            // import controls enabled and the export controls disabled.
            rbInput.Checked = true;
            // The item entries filled here are what GetComboboxTextNo later searches when an
            // imported item name is mapped to its item number.
            PAY.Library.PAY_LIB.GetAllReciDay(cmbReciDay);
            PAY.Library.PAY_LIB.GetAllItem(cmbItem);
		}

		//關閉視窗
		private void PAY202_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
            // Cleared on close as well as by the exit button, so it is reset whichever way the
            // form is closed.
            PAY002.Win202 = false;
            // thread stays null until the first import starts, so no abort is attempted when no
            // import ran.
            if (thread != null)
            {
                // Stops an import still in progress; the worker swallows the resulting
                // ThreadAbortException.
                thread.Abort();
            }
		}


		/// <summary>
		/// One handler serves all four buttons and dispatches on the control's Name, so a button
		/// renamed in the designer would no longer reach its case.
		/// </summary>
		private void Button_Click(object sender, System.EventArgs e)
		{
			switch ( ( (Button) sender ).Name )
			{
				// An import is only started here and finishes on the worker thread; an export runs
				// to completion before this case returns.
				case "btnSave" :
					//判斷輸入、匯出
					this.Cursor = Cursors.WaitCursor;
					if ( rbInput.Checked )	
					{
						// The checks also copy the file under Tmp and set RECIMNTH, both of which
						// the worker needs, so they must pass before the thread starts.
						if ( btnSaveClickingByInput() )
						{
							btnSaveClickByThread();
						}
					}		
					else if ( rbOutput.Checked )
					{
						// Nothing is exported unless an item and an output folder are given.
						if ( btnSaveClickingByOutput() )
						{
							btnSaveClickByOutput();
						}
					}
					// An import keeps running after this line; timer1_Tick sets the wait cursor
					// again on each tick.
					this.Cursor = Cursors.Default;
					break;
				case "btnExit" :
					// Close also raises PAY202_FormClosed, which clears the same flag again.
					PAY002.Win202 = false;
					this.Close();
					break;
				case "btnBrowseI" :
					// Cleared so the dialog does not open with the designer's placeholder file
					// name.
					openFileDialog1.FileName = "";
					// Only .xls files are offered, the format the Excel 8.0 Jet provider reads.
					openFileDialog1.Filter = "來源檔案(*.xls)|*.xls";
					if ( openFileDialog1.ShowDialog() == DialogResult.OK )
					{
						txtFileNameI.Text = openFileDialog1.FileName;
					}
					break;
				case "btnBrowseO" :
					// Only a folder is chosen here; btnSaveClickByOutput builds the file name
					// inside it.
					if ( folderBrowserDialog1.ShowDialog() == DialogResult.OK )
					{
						txtFileNameO.Text = folderBrowserDialog1.SelectedPath;
					}
					break;
			}
		}

		#region 類別初始化

		#region btnSaveClickingByInput
		/// <summary>
		/// The second check has side effects, the Tmp copy and RECIMNTH, so running it last means
		/// they happen only once a file name is given.
		/// </summary>
		private bool btnSaveClickingByInput()
		{
			// && stops at the first failure, so the date and month prompts never appear without a
			// file name.
			return btnSaveClickingByInput1() && btnSaveClickingByInput2() ;
		}
		/// <summary>
		/// Collects messages in strAlertMessage, adding a line feed before each one after the
		/// first, and remembers the first failing control for focus; with its single check this
		/// yields at most one message.
		/// </summary>
		private bool btnSaveClickingByInput1()
		{
			string strAlertMessage = "" ;
			string strMessageLineFeed = "" ;
			object objControlOnFocus = null ;

			if ( txtFileNameI.Text == "" )
			{
				strAlertMessage += strMessageLineFeed + "檔案位置不可為空白" ;
				strMessageLineFeed = "\n" ;
                if (objControlOnFocus == null) objControlOnFocus = txtFileNameI;
			}

			// Any collected message means failure: it is shown and focus moves to the first
			// offending control.
			if ( strAlertMessage != "" )
			{
				PAY.Library.PAY_LIB.ShowMessage(strAlertMessage) ;
                PAY.Library.PAY_LIB.SetFocus(objControlOnFocus);
				return false ;
			}

			return true ;
		}
		/// <summary>
		/// Runs its checks in order: date, confirmation, Tmp copy, item name, item number, existing
		/// entries, income month. Each prompt can end the import by returning false, and steps
		/// already done, such as the Tmp copy, stay in place.
		/// </summary>
		private bool btnSaveClickingByInput2()
		{
			//判斷日期
			DateTime dtmSelected = this.monthCalendar.SelectionStart;
			// Today is allowed; only earlier dates are refused.
			if (dtmSelected.Date < DateTime.Now.Date)
			{
                PAY.Library.PAY_LIB.ShowMessage("您所輸入之日期不可小於系統日。");
				return false;
			}

			//判斷是否已有資料
			string strReciDay = PAY.Library.PAY_LIB.GetDateString(this.monthCalendar.SelectionStart, PAY.Library.SystemDateTimeType.ChineseDate);
			// The confirmation shows the calendar date built by GetDateString, the same string
			// later used as the RECIDAY key in CheckKeyExist and RestoreData.
			if (!PAY.Library.PAY_LIB.ConfirmMessage("請確定您輸入的轉存日期為" + PAY.Library.PAY_LIB.SetDateFormat(strReciDay) + " ?"))
			{
				return false;
			}

            // The import reads this copy under Tmp, not the chosen file. btnSaveClickByInput
            // rebuilds the same path from txtFileNameI.Text and deletes it after reading, so both
            // expressions must yield the same path.
            string strFileName = Application.StartupPath + "\\Tmp\\" + Path.GetFileName(txtFileNameI.Text);
            try
            {
                // Overwrite is allowed, so a copy left by an earlier attempt with the same file
                // name is replaced.
                File.Copy(txtFileNameI.Text, strFileName, true);
            }
            catch (Exception ex)
            {
                PAY.Library.PAY_LIB.ShowMessage(ex.Message);
                return false;
            }

            //判斷是否有項目
            string itemName = GetFileItemName(strFileName);
            // null means the sheet could not be read; GetFileItemName has already shown the error.
            if (itemName == null)
            {
                return false;
            }
            if (itemName == "")
            {
                PAY.Library.PAY_LIB.ShowMessage("來源檔案的付款項目不可為空白");
                return false;
            }

            // An empty result means no combo entry carries this item name.
            string strItem = PAY.Library.PAY_LIB.GetComboboxTextNo(cmbItem, itemName);
            if (strItem == "")
            {
                PAY.Library.PAY_LIB.ShowMessage("來源檔案的付款項目 [" + itemName + "] 不存在");
                return false;
            }

            // This only asks when entries already exist. RestoreData deletes them either way once
            // the import starts.
            if (this.CheckKeyExist(strReciDay, strItem))
            {
                if (!PAY.Library.PAY_LIB.ConfirmMessage("該付款日期已有客戶代發資料，是否刪除原資料?"))
                {
                    return false;
                }
            }
            
            // The default income month offered is derived from the selected pay date, not from
            // today.
            DateTime dt = this.monthCalendar.SelectionStart;
            // Subtracting 1911 gives the Minguo year, padded to three digits. A selection in month
            // 7 of 1999 gives 88 and the default "08807".
            int year = dt.Year - 1911;
            string ym = year.ToString().PadLeft(3, '0') + dt.Month.ToString().PadLeft(2, '0');
            this.RECIMNTH = GetPayMonth(ym);
            if (this.RECIMNTH == "")
            {
                return false;
            }
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			//沒錯
			return true ;
		}
		#endregion

		#region btnSaveClickingByOutput
		/// <summary>
		/// Unlike the import, both checks run so every missing field is listed: with item and
		/// folder both blank the message has two lines and focus goes to cmbItem. The pay date is
		/// not checked because a blank date selects the template export.
		/// </summary>
		private bool btnSaveClickingByOutput()
		{
			string strAlertMessage = "" ;
			string strMessageLineFeed = "" ;
			object objControlOnFocus = null ;

            if (cmbItem.Text == "")
            {
                strAlertMessage += strMessageLineFeed + "付款項目不可為空白";
                strMessageLineFeed = "\n";
                if (objControlOnFocus == null) objControlOnFocus = cmbItem;
            }
            if (txtFileNameO.Text == "")
			{
				strAlertMessage += strMessageLineFeed + "檔案位置不可為空白";
				strMessageLineFeed = "\n";
                if (objControlOnFocus == null) objControlOnFocus = txtFileNameO;
			}

			if ( strAlertMessage != "" )
			{
				PAY.Library.PAY_LIB.ShowMessage(strAlertMessage);
                PAY.Library.PAY_LIB.SetFocus(objControlOnFocus);
				return false ;
			}

			//沒錯
			return true ;
		}
		#endregion

        /// <summary>
        /// The import runs on a worker thread. timer1 polls ISRUNNING, COUNTER and TOTAL_COUNT,
        /// which the worker writes, to show progress and re-enable the controls once ISRUNNING is
        /// false again.
        /// </summary>
        private void btnSaveClickByThread()
        {
            // A new thread is created for each import; the field keeps only the latest one.
            thread = new Thread(new ThreadStart(btnSaveClickByInput));
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Set before the first tick, which treats false as finished.
            ISRUNNING = true;
            thread.Start();
            // Enabled after the thread starts; from here on timer1_Tick keeps the wait cursor and
            // the disabled controls until ISRUNNING turns false.
            timer1.Enabled = true;
        }
        /// <summary>
        /// Worker body. It reads the Tmp copy, builds a customer lookup, lets RestoreData replace
        /// the stored entries, then reports either a plain success count or a summary dialog
        /// listing rejected customer numbers by reason.
        /// </summary>
        private void btnSaveClickByInput()
        {
            try
            {
                ISRUNNING = true;
                string strFileName = Application.StartupPath + "\\Tmp\\" + Path.GetFileName(txtFileNameI.Text);
                string itemName = "";
                DataTable MainTable;
                // ReadFile also fills itemName from the same cell GetFileItemName read during the
                // checks.
                MainTable = ReadFile(strFileName, ref itemName);
                // The temporary copy is removed before the null check, so it is also removed when
                // the sheet could not be read.
                File.Delete(strFileName);

                // ReadFile returns null after showing the reader's error; the finally block still
                // clears ISRUNNING.
                if (MainTable == null)
                {
                    return;
                }

                // The checks before the thread started already confirmed this name maps to an item
                // number.
                string strItem = PAY.Library.PAY_LIB.GetComboboxTextNo(cmbItem, itemName);

                DataTable dtb;
                // With no item name, GetSampleInfo lists only customers not marked deleted, so a
                // row for a deleted customer is reported as an unknown customer number.
                dtb = GetSampleInfo();
                ListDictionary cmLst = new ListDictionary();
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    string strCustNo = PAY.Library.PAY_LIB.GetStringValue(dtb.Rows[i]["CUSTNO"]);
                    string strCustName = PAY.Library.PAY_LIB.GetStringValue(dtb.Rows[i]["CUSTNAME"]);
                    string strCaseName = PAY.Library.PAY_LIB.GetStringValue(dtb.Rows[i]["CASENAME"]);
                    string strAcctNo = PAY.Library.PAY_LIB.GetStringValue(dtb.Rows[i]["ACCTNO"]);
                    string strIDNO = PAY.Library.PAY_LIB.GetStringValue(dtb.Rows[i]["IDNO"]);
                    // The value layout is CASENAME:ACCTNO:CUSTNAME:IDNO. AcctErr compares fields 0
                    // to 2 by position and RestoreData takes IDNO from field 3, so this order must
                    // stay in step with both. ListDictionary.Add throws on a repeated CUSTNO.
                    cmLst.Add(strCustNo, strCaseName + ":" + strAcctNo + ":" + strCustName + ":" + strIDNO);
                }

                // Each list gathers the customer numbers rejected for one reason and feeds one
                // section of the summary dialog.
                ArrayList UnExistList = new System.Collections.ArrayList();
                ArrayList ErrFormatList = new System.Collections.ArrayList();
                ArrayList ErrAmtList = new System.Collections.ArrayList();

                int iSuccess = 0;
                //first step, keep out data that error foramt.
                if (RestoreData(MainTable, strItem, cmLst, UnExistList, ErrFormatList, ErrAmtList, out iSuccess))
                {
                    //last step, warning message.
                    if (MainTable.Rows.Count == iSuccess)
                    {
                        // Row count equal to successes means every row was inserted. A file
                        // holding only its header rows leaves zero rows, so this branch then
                        // reports 0 successes.
                        PAY.Library.PAY_LIB.ShowMessage("本次執行成功 " + iSuccess.ToString() + " 筆。", System.Windows.Forms.MessageBoxIcon.Information);
                    }
                    else
                    {
                        // ERROR_COUNT is derived from the row count: with 10 rows and 7 inserted
                        // it is 3.
                        ErrMsgForm frmErrMsg = new ErrMsgForm();
                        frmErrMsg.TITLE = this.Text;
                        frmErrMsg.SUCCESS_COUNT = iSuccess;
                        frmErrMsg.ERROR_COUNT = MainTable.Rows.Count - iSuccess;

                        if (UnExistList.Count != 0)
                        {
                            string strUnDivLineF = "";
                            // Numbers are joined with '、', so a list of A01 and A05 gives
                            // 'A01、A05'.
                            frmErrMsg.TYPE1_MSG = "無此客戶編號";
                            frmErrMsg.TYPE1_COUNT = UnExistList.Count;
                            for (int i = 0; i < UnExistList.Count; i++)
                            {
                                frmErrMsg.TYPE1_CONTENT += strUnDivLineF + UnExistList[i];
                                strUnDivLineF = "、";
                            }
                        }
                        if (ErrFormatList.Count != 0)
                        {
                            string strFormatDivLineF = "";
                            frmErrMsg.TYPE2_MSG = "客戶姓名或付款帳號與客戶基本資料不同的客戶編號";
                            frmErrMsg.TYPE2_COUNT = ErrFormatList.Count;
                            for (int i = 0; i < ErrFormatList.Count; i++)
                            {
                                frmErrMsg.TYPE2_CONTENT += strFormatDivLineF + ErrFormatList[i];
                                strFormatDivLineF = "、";
                            }
                        }
                        if (ErrAmtList.Count != 0)
                        {
                            string strAmtDivLineF = "";
                            frmErrMsg.TYPE3_MSG = "委託代付金額(最大9碼)有錯誤的客戶編號";
                            frmErrMsg.TYPE3_COUNT = ErrAmtList.Count;
                            for (int i = 0; i < ErrAmtList.Count; i++)
                            {
                                frmErrMsg.TYPE3_CONTENT += strAmtDivLineF + ErrAmtList[i];
                                strAmtDivLineF = "、";
                            }
                        }
                        // Shown modally on the worker thread; ISRUNNING stays true until the user
                        // closes it, so the wait state lasts that long.
                        frmErrMsg.ShowDialog();
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            { 
                // Any other error is shown as a message and no summary follows.
                PAY.Library.PAY_LIB.ShowMessage(ex.Message);
            }
            finally
            {
                // Cleared even after an abort or error, so timer1 always ends the wait state.
                ISRUNNING = false;
            }
        }

        #region btnSave事件
        /// <summary>
        /// Runs entirely on the UI thread, so the form does not respond until the file is written
        /// or an error is shown.
        /// </summary>
        private void btnSaveClickByOutput()
        {
            try
            {
                //主檔 
                string strCurDateTime = PAY.Library.PAY_LIB.GetSystemDateTime(PAY.Library.SystemDateTimeType.ChineseDate);
                string outputFilePath = PAY.Library.PAY_LIB.AddSlash(txtFileNameO.Text);
                // The name carries only the current system date, so a second export on the same
                // day targets the same file, hence the overwrite prompt.
                string strOutputFileName = outputFilePath + "RECEIPT_" + strCurDateTime + ".xls";
                if (File.Exists(strOutputFileName) == true)
                {
                    // Declining leaves the existing file untouched and ends the export without a
                    // message.
                    if (!PAY.Library.PAY_LIB.ConfirmMessage(PAY.Library.MessageBySystem.FileExist))
                    {
                        return; // 不覆蓋
                    }
                }
                // File.Delete does nothing when the file is absent. Every export then starts from
                // a fresh copy of RECEIPT_Tmp.xls.
                File.Delete(strOutputFileName);
                // The template must exist under Tmp; otherwise File.Copy throws and the catch
                // below shows the message.
                File.Copy(Application.StartupPath + "\\Tmp\\RECEIPT_Tmp.xls", strOutputFileName, true);
                // Only a doubled slash is removed; the result is the RECIDAY key used to look up
                // stored entries.
                string strReciDay = cmbReciDay.Text.Replace("//","");
                // GetItemNameValue splits the combo text; element 0 is used as the item number for
                // the entry lookup and element 1 as the name for the template.
                string strItemNo = PAY.Library.PAY_LIB.GetItemNameValue(cmbItem.Text)[0];
                string strItemName = PAY.Library.PAY_LIB.GetItemNameValue(cmbItem.Text)[1];

                System.Data.DataTable MainTable;
                // A blank pay date exports every active customer with empty amounts as an entry
                // template, as label8 tells the user. Otherwise it exports the stored entries for
                // that date and item.
                if (cmbReciDay.Text != "")
                {
                    MainTable = GetReceiptInfo(strReciDay, strItemNo);
                }
                else
                {
                    MainTable = GetSampleInfo(strItemName);
                }
                
                // WriteFile shows its own error and returns false on failure, so the completion
                // message appears only on success.
                if (WriteFile(MainTable, strOutputFileName))
                {
                    btnSaveClickedByOutput();
                }
            }
            catch (System.Exception ex)
            {
                PAY.Library.PAY_LIB.ShowMessage(ex.Message);
            }
        }
        private void btnSaveClickedByOutput()
        {
            PAY.Library.PAY_LIB.ShowMessage("檔案匯出完成");
        }
        #endregion

        #region rbOutput_CheckedChanged事件
        /// <summary>
        /// Each handler sets a fixed enabled state without reading Checked, and switching buttons
        /// raises both, so the final state comes from whichever runs last. In import mode the file
        /// picker and calendar are usable and the export fields are not.
        /// </summary>
        private void rbInput_CheckedChanged(object sender, System.EventArgs e)
		{
			txtFileNameI.Enabled	= true ;
			btnBrowseI.Enabled		= true ;
            monthCalendar.Enabled = true;

			txtFileNameO.Enabled	= false ;
			btnBrowseO.Enabled		= false ;
            cmbReciDay.Enabled = false;
            cmbItem.Enabled = false;
		}

		/// <summary>
		/// Export mode is the mirror image: folder, pay date and item are usable, the import file
		/// and calendar are not.
		/// </summary>
		private void rbOutput_CheckedChanged(object sender, System.EventArgs e)
		{
			txtFileNameI.Enabled	= false ;
			btnBrowseI.Enabled		= false ;
            monthCalendar.Enabled = false;

			txtFileNameO.Enabled	= true ;
			btnBrowseO.Enabled		= true ;
			cmbReciDay.Enabled		= true ;
            cmbItem.Enabled         = true;
		}
        #endregion

        #region timer event
        /// <summary>
        /// Polls the shared fields on the UI thread. While the worker runs it keeps save, export
        /// mode and the import browse button disabled; once ISRUNNING is false it restores them,
        /// hides the labels, resets the counters and stops itself.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            lbHoldOn1.Visible = true;
            // The counter label appears only once the first row is being processed.
            if (COUNTER > 0)
            {
                lbHoldOn2.Visible = true;
            }
            // With 250 rows and the worker on row 40, the label reads '40 / 250'.
            lbHoldOn2.Text = COUNTER.ToString() + " / " + TOTAL_COUNT.ToString();
            if (!ISRUNNING)
            {
                btnSave.Enabled = true;
                rbOutput.Enabled = true;
                btnBrowseI.Enabled = true;
                // Stopping the timer first makes this branch run once per import.
                timer1.Enabled = false;
                lbHoldOn1.Visible = false;
                lbHoldOn2.Visible = false;
                // Counters are reset so the next import starts with the counter label hidden.
                COUNTER = 0;
                TOTAL_COUNT = 0;
                thread.Abort();
                this.Cursor = Cursors.Default;
            }
            else
            {
                btnSave.Enabled = false;
                rbOutput.Enabled = false;
                btnBrowseI.Enabled = false;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            }
        }
        #endregion

		#region cmbReciDay_KeyPress
		/// <summary>
		/// Key filtering is left to the library; the field also takes at most 7 characters through
		/// MaxLength.
		/// </summary>
		private void cmbReciDay_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			PAY.Library.PAY_LIB.InputNumberOnly(sender, e);
		}
		#endregion

		#region cmbReciDay_Leave
		/// <summary>
		/// The typed date is checked by the library when focus leaves the field.
		/// </summary>
		private void cmbReciDay_Leave(object sender, System.EventArgs e)
		{
			PAY.Library.PAY_LIB.CheckDateContains(cmbReciDay);
		}
		#endregion

        #region GetPayMonth
        /// <summary>
        /// Returns "" when the user leaves the reply blank, and the caller treats that as cancel.
        /// Otherwise it re-prompts with the same default until CheckMonth accepts the reply.
        /// </summary>
        private string GetPayMonth(string defaultVal)
        {
            // Prompts with the month derived from the selected pay date, such as '08807', as the
            // editable default.
            string RESULTVAL = PAY.Library.PAY_LIB.InputMessage("請輸入所得年月", defaultVal, this);
            if (RESULTVAL == "")
            {
                return "";
            }
            // Each retry offers the original default again, not the rejected reply.
            while (PAY.Library.PAY_LIB.CheckMonth(RESULTVAL) == false)
            {
                RESULTVAL = PAY.Library.PAY_LIB.InputMessage("輸入所得年月有誤，請重新輸入", defaultVal, this);
                if (RESULTVAL == "")
                {
                    break;
                }
            }
            return RESULTVAL;
        }
        #endregion

        #region GetFileItemName
        /// <summary>
        /// Reads the whole ReceiptData sheet only to pick out the item name.
        /// </summary>
        private string GetFileItemName(string strFileName)
        {
            // Without HDR=NO, Jet uses the first sheet row as column names. Rows[0] is therefore
            // the second sheet row, and index 3 is column D, where WriteFile puts the item name.
            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFileName + ";Extended Properties='Excel 8.0;'");
            string strSelectSQL = "SELECT * FROM [ReceiptData$]";
            DataTable MainTable = objDataAccess.RunSQL(strSelectSQL, "Table1", "");
            // The data access layer reports failures through ErrorMsg rather than by throwing, so
            // the message is checked after the query.
            if (objDataAccess.ErrorMsg != "")
            {
                PAY.Library.PAY_LIB.ShowMessage("匯入檔案格式不正確" + "\n\n" + objDataAccess.ErrorMsg);
                return null;
            }
            //取得項目名稱
            return MainTable.Rows[0][3].ToString().Trim();
        }
        #endregion

        #region CheckKeyExist
        /// <summary>
        /// Reports whether RECEIPT already holds an entry for the given pay date and item number.
        /// </summary>
        private bool CheckKeyExist(string strReciDay, string strItem)
        {
            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase();

            string strSelectSQL = "";
            strSelectSQL += "SELECT RECIDAY FROM [RECEIPT] ";
            strSelectSQL += "WHERE RECIDAY=@RECIDAY ";
            strSelectSQL += "AND   ITEM=@ITEM ";
            // Parameters are listed in the order their placeholders appear in the query.
            OleDbParameter[] theParam =
                    { 
                        new OleDbParameter("@RECIDAY",strReciDay),
                        new OleDbParameter("@ITEM",strItem)
                    };
            object outReciDay = null;
            objDataAccess.RunSQL(strSelectSQL, "", theParam, out outReciDay);

            // A null or blank result means no entry exists for this date and item.
            if (outReciDay == null)
            {
                return false;
            }
            if (outReciDay.ToString().Trim() == "")
            {
                return false;
            }
            return true;
        }
        #endregion

        #region GetReceiptInfo
        private System.Data.DataTable GetReceiptInfo(string strReciDay, string strItem)
        {
            string strSelectSQL;
			// The inner join drops stored entries whose customer no longer exists, while the left
			// join keeps entries with no ITEM row, leaving ITNAME null. Case 'P' shows '存簿' with
			// ACCTOFF and ACCTNO joined; any other case shows '劃撥' with GIRONO.
			strSelectSQL  = "SELECT A.RECIMNTH, C.ITNAME, A.CUSTNO, B.CUSTNAME, IIF(B.CASE='P', '存簿', '劃撥') AS CASENAME, " ;
			strSelectSQL += "IIF(B.CASE='P', B.ACCTOFF + B.ACCTNO, B.GIRONO) AS ACCTNO, A.AMOUNT, A.DELMARK, B.IDNO " ;
			strSelectSQL += "FROM (([RECEIPT] AS A " ;
			strSelectSQL += "INNER JOIN [CUSTOMER] AS B ON A.CUSTNO=B.CUSTNO) " ;
			strSelectSQL += "LEFT OUTER JOIN [ITEM] AS C ON A.ITEM=C.ITEM) " ;
			// Rows come out ordered by customer number, and WriteFile inserts them in that order.
			strSelectSQL += "WHERE A.RECIDAY=@RECIDAY AND A.ITEM=@ITEM ORDER BY A.CUSTNO " ;

            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase();
            
            OleDbParameter[] theParam = { 
                                            new OleDbParameter("@RECIDAY", strReciDay),
                                            new OleDbParameter("@ITEM", strItem)
                                        };

            return objDataAccess.RunSQL(strSelectSQL, "Table1", theParam);
        }
        #endregion


        private DataTable GetSampleInfo()
        {
            return GetSampleInfo("");
        }
        private DataTable GetSampleInfo(string strItName)
        {
            string strSelectSQL;
            // The blank RECIMNTH, AMOUNT and DELMARK columns give the same column set as
            // GetReceiptInfo, so WriteFile handles both. Called with no name by the import, this
            // serves only as the customer lookup.
            strSelectSQL = "SELECT '' AS RECIMNTH, @ITNAME AS ITNAME, A.CUSTNO, A.CUSTNAME, IIF(A.CASE='P', '存簿', '劃撥') AS CASENAME, " ;
            strSelectSQL += "IIF(A.CASE='P', A.ACCTOFF + A.ACCTNO, A.GIRONO) AS ACCTNO, '' AS AMOUNT, '' AS DELMARK, A.IDNO " ;
            strSelectSQL += "FROM [CUSTOMER] AS A ";
            // Concatenating the bool yields "WHERE A.DELMARK=False", so only customers not marked
            // deleted are listed.
            strSelectSQL += "WHERE A.DELMARK=" + false + " ";
            strSelectSQL += "ORDER BY A.CUSTNO";

            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase();
            // A null name is turned into an empty string before binding.
            OleDbParameter[] theParam = { 
                                            new OleDbParameter("@ITNAME", strItName ?? "")
                                        };
            return objDataAccess.RunSQL(strSelectSQL, "Table1", theParam);
        }

        /// <summary>
        /// Fills a fresh template copy: first the header cells, then one appended sheet row per
        /// table row.
        /// </summary>
        private bool WriteFile(System.Data.DataTable MainTable, string strFileName)
        {
            // With no rows, nothing is written and true is returned. The caller still reports
            // completion, and the file stays a bare template copy.
            if (MainTable.Rows.Count == 0)
            {
                return true;
            }

            string strSQL = "";
            // HDR=NO makes Jet name columns F1, F2, ... by position inside the range. In B2:F2, F1
            // is column B, F3 is column D and F5 is column F. The item name written to D2 is what
            // GetFileItemName and ReadFile read back as Rows[0][3].
            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFileName + ";Extended Properties='Excel 8.0;HDR=NO;'");

            // In the template export the pay date and RECIMNTH are blank, so only the item name is
            // filled; with stored entries the income month comes from the first row.
            strSQL = "UPDATE [ReceiptData$B2:F2] SET F1 = @F1, F3 = @F3, F5 = @F5";
            // OleDb binds parameters by position, not by name, so each array's order must match
            // the placeholders in its SQL.
            OleDbParameter[] theHeadParam = { 
                                        new OleDbParameter("@F1",  PAY.Library.PAY_LIB.SetDateFormat(cmbReciDay.Text.Replace("//",""))),
                                        new OleDbParameter("@F3",  PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[0]["ITNAME"])),
                                        new OleDbParameter("@F5",  PAY.Library.PAY_LIB.SetDateFormat(PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[0]["RECIMNTH"])))
                                          };
            // Each statement goes in with false; the final call with null and true follows all of
            // them, and ErrorMsg is checked only after that call.
            objDataAccess.Transaction(strSQL, theHeadParam, false, "");
  
            // The value order must match the column order that ReadFile renames when the file is
            // imported again.
            strSQL = "INSERT INTO ReceiptData VALUES (@DELMARK, @CUSTNO, @CUSTNAME, @CASENAME, @ACCTNO, @AMOUNT)";
            for (int i = 0; i < MainTable.Rows.Count; i++)
            {
                OleDbParameter[] theRowParam = { 
                                        new OleDbParameter("@DELMARK",  PAY.Library.PAY_LIB.GetBooleanStr(MainTable.Rows[i]["DELMARK"])),
                                        new OleDbParameter("@CUSTNO",  PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNO"])),
                                        new OleDbParameter("@CUSTNAME",  PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNAME"])),
                                        new OleDbParameter("@CASENAME",  PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CASENAME"])),
                                        new OleDbParameter("@ACCTNO",  PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTNO"])),
                                        new OleDbParameter("@AMOUNT",  PAY.Library.PAY_LIB.GetIntegerValue(MainTable.Rows[i]["AMOUNT"]))
                                          };
                objDataAccess.Transaction(strSQL, theRowParam, false, "");
            }

            objDataAccess.Transaction(null, null, true, "");

            if (objDataAccess.ErrorMsg != "")
            {
                PAY.Library.PAY_LIB.ShowMessage(objDataAccess.ErrorMsg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the sheet as a table and hands back the item name through strItemName; returns
        /// null after showing the error if the sheet cannot be read.
        /// </summary>
        private DataTable ReadFile(string strFileName, ref string strItemName)
        {
            // IMEX=1 makes Jet read mixed-type columns as text, so account numbers and amounts
            // arrive as strings.
            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFileName + ";Extended Properties='Excel 8.0;IMEX=1;'");

			string strSelectSQL = "SELECT * FROM [ReceiptData$]" ;
            // The first sheet row still becomes the column names here, which is why the template
            // title appears as the name of column 0.
            DataTable MainTable = objDataAccess.RunSQL(strSelectSQL, "Table1", "");
            if ( objDataAccess.ErrorMsg != "" )
			{
				PAY.Library.PAY_LIB.ShowMessage( objDataAccess.ErrorMsg ) ;
				return null ;
			}

			// Read before the header rows are removed, from the same cell GetFileItemName uses.
			strItemName = MainTable.Rows[0][3].ToString().Trim();

			// A file made by the export keeps the template title as its first header cell. Rows[0]
			// is then the item/date row and Rows[1] the column caption row, so both are dropped.
			// The six columns are renamed in the order WriteFile inserts them. Any other file must
			// already carry these column names.
			if ( MainTable.Columns[0].ColumnName == "每次代發資料" )
			{
				MainTable.Rows.RemoveAt(0) ;
				MainTable.Rows.RemoveAt(0) ;

				MainTable.Columns[0].ColumnName = "DELMARK" ;
                MainTable.Columns[1].ColumnName = "CUSTNO" ;
				MainTable.Columns[2].ColumnName = "CUSTNAME" ;
				MainTable.Columns[3].ColumnName = "CASENAME" ;
                MainTable.Columns[4].ColumnName = "ACCTNO";
                MainTable.Columns[5].ColumnName = "AMOUNT";
			}

			return MainTable ;
        }

        /// <summary>
        /// Replaces the stored entries for the selected pay date and item with the file's valid
        /// rows. Returns true on every path that does not throw; rejected rows go into the three
        /// lists and inserted rows are counted in iSuccess.
        /// </summary>
        private bool RestoreData(System.Data.DataTable MainTable, string strItemNo, ListDictionary CustomerList, ArrayList UnExistList, ArrayList ErrFormatList, ArrayList ErrAmtList, out int iSuccess)
        {
            iSuccess = 0;
            // Built the same way as the key checked in CheckKeyExist, so the delete targets what
            // the user confirmed.
            string strReciDay = PAY.Library.PAY_LIB.GetDateString(this.monthCalendar.SelectionStart, PAY.Library.SystemDateTimeType.ChineseDate);
            //target of these data is receipt.
            PELDERIX.Library.DataAccess.DataAccessBase objDataAccess = new PELDERIX.Library.DataAccess.DataAccessBase();
			string strSQL = "" ;
			// The delete covers every entry for the date and item, including ones whose customer
			// does not appear in the file.
			strSQL = "DELETE FROM [RECEIPT] " ;
			strSQL +="WHERE RECIDAY=@RECIDAY ";
			strSQL += "AND ITEM=@ITEM ";
            OleDbParameter[] theDelParam =
                    { 
                        new OleDbParameter("@RECIDAY",strReciDay),
                        new OleDbParameter("@ITEM",strItemNo)
                    };

            // Every stored entry for this pay date and item is removed before any row is checked.
            // A file whose rows are all rejected therefore still leaves this date and item with no
            // entries.
            objDataAccess.Transaction(strSQL, theDelParam, true, "default");

            // TOTAL_COUNT and COUNTER feed the "n / total" progress label in timer1_Tick.
            TOTAL_COUNT = MainTable.Rows.Count;
            for (int i = 0; i < MainTable.Rows.Count; i++)
            {
                COUNTER = i + 1;

                string strCustNo = PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNO"]);
                string strCASE = PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CASENAME"]);
                string strCaseDiv = "G";
                // Any case text other than "存簿" is stored as "G". This mirrors the export queries,
                // which print "存簿" for 'P' and "劃撥" otherwise.
                if (strCASE == "存簿") strCaseDiv = "P";
                // Spaces are stripped before comparing with the customer account. The queries
                // build that account as ACCTOFF + ACCTNO for 'P' and as GIRONO otherwise.
                string strAcctNo = PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["ACCTNO"]).Replace(" ","");
                string strCustName = PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["CUSTNAME"]);
                string strAmount = PAY.Library.PAY_LIB.GetStringValue(MainTable.Rows[i]["AMOUNT"]);

                //客戶資料不存在
                if (CustomerList.Contains(strCustNo) == false)
                {
                    UnExistList.Add(strCustNo);
                    continue;
                }
                // IDNO is taken from the customer record, never from the file.
                string sval = CustomerList[strCustNo].ToString();
                string[] arrValue = sval.Split(':');
                // The comparison uses the case text from the file, not the P/G code, so it must
                // read exactly as the export produced it. A record '存簿:00112233:X:…' matches a row
                // with '存簿', '0011 2233' and 'X', since spaces were stripped from the account.
                if (AcctErr(sval, strCASE, strAcctNo, strCustName))
                {
                    ErrFormatList.Add(strCustNo);
                }
                else
                {
                    int iamt = 0;
                    // Only text that int.TryParse reads as a whole number from 0 up to
                    // Int32.MaxValue is accepted. "1500" passes; "1,500", "12.5", "-5" and blank
                    // are rejected.
                    if (int.TryParse(strAmount, out iamt) == false || iamt < 0)
                    {
                        ErrAmtList.Add(strCustNo);
                        continue;
                    }

                    strSQL = "";
                    strSQL += "INSERT INTO RECEIPT (RECIDAY, ITEM, CUSTNO, CUSTNAME, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, DELMARK) ";
                    strSQL += "VALUES (@RECIDAY, @ITEM, @CUSTNO, @CUSTNAME, @IDNO, @RECIMNTH, @CASE, @ACCTNO, @AMOUNT, @DELMARK)";

                    OleDbParameter[] theParam =
                            { 
                                new OleDbParameter("@RECIDAY",strReciDay),
                                new OleDbParameter("@ITEM",strItemNo),
                                new OleDbParameter("@CUSTNO",strCustNo),
                                new OleDbParameter("@CUSTNAME",strCustName),
                                new OleDbParameter("@IDNO",arrValue[3]),
                                new OleDbParameter("@RECIMNTH",this.RECIMNTH),
                                new OleDbParameter("@CASE",strCaseDiv),
                                new OleDbParameter("@ACCTNO",strAcctNo),
                                new OleDbParameter("@AMOUNT",PAY.Library.PAY_LIB.GetIntegerValue(MainTable.Rows[i]["AMOUNT"])),
                                new OleDbParameter("@DELMARK",PAY.Library.PAY_LIB.GetBooleanValue(MainTable.Rows[i]["DELMARK"]))
                            };
                    // Inserts go in one at a time, each with true like the delete, and ErrorMsg is
                    // checked after each one.
                    objDataAccess.Transaction(strSQL, theParam, true, "default");
                    // A failed insert is counted neither as a success nor in any of the three
                    // lists. ERROR_COUNT in the summary can therefore exceed the customer numbers
                    // listed.
                    if (objDataAccess.ErrorMsg == "") iSuccess++;
                }
            }
            // Cleared so the next import must ask for the income month again.
            this.RECIMNTH = "";
            return true;
        }
        /// <summary>
        /// Returns true when the file row differs from the customer record in case text, account or
        /// name; an empty record also counts as a mismatch. The comparison is exact and
        /// case-sensitive.
        /// </summary>
        private bool AcctErr(string val, string strCaseName, string no, string name)
        {
            if (val == "") return true;
            // Fields are compared by position: 0 case text, 1 account, 2 name; field 3, IDNO, is
            // not compared.
            string[] arrValue = val.Split(':');
            if (arrValue[0] != strCaseName) return true;
            if (arrValue[1] != no) return true;
            if (arrValue[2] != name) return true;
            return false;
        }
        #endregion
    }
}
