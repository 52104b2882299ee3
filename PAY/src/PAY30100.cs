/*
 * Shows a report preview built from three static keys that another form sets before opening this
 * one. Load reads the keys and clears them, then fetches the report data through
 * PAY301.GetRptData. The data is bound to a PAY301R01 report, which is shown in the docked viewer
 * with its print button replaced.
 */
using PAY.Library;

namespace PAY
{
	/// <summary>
	/// 客戶基本資料列印(預覽)
	/// </summary>
	public class PAY30100 : System.Windows.Forms.Form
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY30100));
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
			// PAY30100
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.crystalReportViewer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PAY30100";
			this.Text = "客戶基本資料表";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.PAY30100_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Set by PAY301 before the form loads: the customer range, or the expiry month.
		/// </summary>
		private static string privateCustNoS = "";
		 /// <summary>
		 /// Like CUSTNO_E and MONTH, this is static, so all instances share it and it is read only
		 /// when a form loads.
		 /// </summary>
		 public static string CUSTNO_S
		{
			get { return privateCustNoS; }
			set { privateCustNoS = value; }
		}

		private static string privateCustNoE = "";
		 public static string CUSTNO_E
		{
			get { return privateCustNoE; }
			set { privateCustNoE = value; }
		}

		private static string privateMonth = "";
		 public static string MONTH
		{
			get { return privateMonth; }
			set { privateMonth = value; }
		}

		public PAY30100()
		{
			InitializeComponent();
		}

		private void PAY30100_Load(object sender, System.EventArgs e)
		{
			// The same keys as PAY301's print: slots 0 and 1 the customer range, slot 2 the month.
			string[] range = PAY_LIB.CheckStartEnd(CUSTNO_S, CUSTNO_E);
			string[] keys = new string[] { range[0], range[1], MONTH };
			// Used once, so the next preview starts from what PAY301 sets then.
			CUSTNO_S = "";
			CUSTNO_E = "";
			MONTH = "";

			// The data is bound to the report before the report is given to the viewer.
			PAY301R01 oRpt = new PAY301R01();
			oRpt.SetDataSource(new PAY301().GetRptData(keys));
			// The viewer is configured before ReportSource is assigned. The print button is
			// replaced only after the report is attached, because it receives oRpt.
			PAY_LIB.SetReportViewerProperty(this.crystalReportViewer1);
			crystalReportViewer1.ReportSource = oRpt;
			PAY_LIB.ReplacePrintButton(this.crystalReportViewer1, oRpt, 1); //替換列印功能
		}
	}
}
