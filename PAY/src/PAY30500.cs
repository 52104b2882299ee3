/*
 * Displays a report in a maximized Crystal Reports viewer, chosen and filtered by static settings
 * that callers must set before the form opens. On load it passes FileName, CustNoS, CustNoE and
 * RptType to PAY305.GetRptData, turns the result into a DataSet with GenerateRptData, and binds a
 * view of RptTable1 to one of three report classes. The static properties are shared by every
 * instance, so values persist until overwritten.
 */
using PAY.Library;

namespace PAY
{
	/// <summary>
	/// 代發結果詳情表
	/// </summary>
	public class PAY30500 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
		private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;

		protected override void Dispose( bool disposing )
		{
			if( disposing ){
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY30500));
			this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.SuspendLayout();
			// 
			// crystalReportViewer1
			// 
			this.crystalReportViewer1.ActiveViewIndex = -1;
			this.crystalReportViewer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.crystalReportViewer1.DisplayGroupTree = false;
			this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.crystalReportViewer1.Location = new System.Drawing.Point(0, 0);
			this.crystalReportViewer1.Name = "crystalReportViewer1";
			this.crystalReportViewer1.SelectionFormula = "";
			this.crystalReportViewer1.Size = new System.Drawing.Size(292, 266);
			this.crystalReportViewer1.TabIndex = 4;
			this.crystalReportViewer1.ViewTimeSelectionFormula = "";
			// 
			// PAY30500
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.crystalReportViewer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PAY30500";
			this.Text = "代發結果詳情表";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.PAY30500_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Static backing field, so the value set by a caller stays for later openings of this
		/// form.
		/// </summary>
		private static string privateFileName = "";
		 public static string FileName
		{
			get { return privateFileName; }
			set { privateFileName = value; }
		}

		private static string privateCustNoS = "";
		 public static string CustNoS
		{
			get { return privateCustNoS; }
			set { privateCustNoS = value; }
		}

		private static string privateCustNoE = "";
		 public static string CustNoE
		{
			get { return privateCustNoE; }
			set { privateCustNoE = value; }
		}

		private static string privateRptType = "";
		 public static string RptType
		{
			get { return privateRptType; }
			set { privateRptType = value; }
		}

		private static string privateIsShowIdNo = "";
		 public static string IsShowIdNo
		{
			get { return privateIsShowIdNo; }
			set { privateIsShowIdNo = value; }
		}

		public PAY30500()
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			InitializeComponent();
		}

		/// <summary>
		/// RptType "1", "2" and "3" each pick a report class; any other value returns without
		/// setting ReportSource, leaving the viewer empty and the form open.
		/// </summary>
		private void PAY30500_Load(object sender, System.EventArgs e)
		{
			PAY305 frmPAY305 = new PAY305();
			string[] sRtnData = frmPAY305.GetRptData(FileName,CustNoS,CustNoE,RptType);
			// An empty first element from GetRptData means no matching data, so the form closes
			// before any DataSet is built.
			if (sRtnData[0] == "")
			{
				PAY_LIB.ShowMessage("無符合條件資料");
				this.Close();
				return;
			}
			
			System.Data.DataSet dstRpt = frmPAY305.GenerateRptData(sRtnData);
			if (RptType==@"1")
			{
				//因為表格可自訂欄位顯示,故資料列的對應要手工處理
				PAY305R01 oRpt = new PAY305R01();
				// Sorting the default view by CUSTNO hands the report its rows in customer number
				// order.
				dstRpt.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
				oRpt.SetDataSource(dstRpt.Tables["RptTable1"].DefaultView);
			
				PAY_LIB.SetReportViewerProperty(this.crystalReportViewer1);
				crystalReportViewer1.ReportSource = oRpt;
				PAY_LIB.ReplacePrintButton(this.crystalReportViewer1, oRpt, 1); //替換列印功能
				
				return;
			}
			if( RptType==@"2" )
			{
				//因為表格可自訂欄位顯示,故資料列的對應要手工處理
				PAY305R02 oRpt = new PAY305R02();
				dstRpt.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
				oRpt.SetDataSource(dstRpt.Tables["RptTable1"].DefaultView);
			
				PAY_LIB.SetReportViewerProperty(this.crystalReportViewer1);

				//是否顯示身分證號碼
				oRpt.DataDefinition.FormulaFields["strIsShowIdNo"].Text = @"'"+IsShowIdNo+@"'";	
				crystalReportViewer1.ReportSource = oRpt;
				PAY_LIB.ReplacePrintButton(this.crystalReportViewer1, oRpt, 1); //替換列印功能
				
				return;
			}
			if( RptType==@"3" )
			{
				//因為表格可自訂欄位顯示,故資料列的對應要手工處理
				PAY305R03 oRpt = new PAY305R03();
				dstRpt.Tables["RptTable1"].DefaultView.Sort = "CUSTNO";
				oRpt.SetDataSource(dstRpt.Tables["RptTable1"].DefaultView);
			
				PAY_LIB.SetReportViewerProperty(this.crystalReportViewer1);
				// Elements 0, 1 and 2 of the company info fill the strCompName, strChief and
				// strStaff formulas, each quoted as a string.
				string[] sCompanyInfo = frmPAY305.GetCompanyInfo();
				oRpt.DataDefinition.FormulaFields["strCompName"].Text = @"'"+sCompanyInfo[0]+@"'";				
				oRpt.DataDefinition.FormulaFields["strChief"].Text = @"'"+sCompanyInfo[1]+@"'";				
				oRpt.DataDefinition.FormulaFields["strStaff"].Text = @"'"+sCompanyInfo[2]+@"'";				
				crystalReportViewer1.ReportSource = oRpt;
				PAY_LIB.ReplacePrintButton(this.crystalReportViewer1, oRpt, 1); //替換列印功能
				
				
				return;
			}
		}

		private void Button_Click(object sender, System.EventArgs e)
		{
			// The cast requires sender to be a Button.
			string name = ((System.Windows.Forms.Button)sender).Name;
		}
	}
}
