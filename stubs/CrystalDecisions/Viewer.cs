// Stand-in for the Crystal Reports viewer control (CrystalDecisions.Windows.Forms): a tool bar
// with a print button over the report's plain rendering.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly TextBox page = new TextBox();
        private object reportSource;

        public CrystalReportViewer()
        {
            ToolStripButton print = new ToolStripButton("列印") { Name = "tsbPrint" };
            print.Click += delegate
            {
                ReportDocument report = reportSource as ReportDocument;
                if (report != null) report.PrintToPrinter(1, false, 0, 0);
            };
            toolStrip.Items.Add(print);
            page.Multiline = true;
            page.ReadOnly = true;
            page.ScrollBars = ScrollBars.Both;
            page.WordWrap = false;
            page.Font = new Font(FontFamily.GenericMonospace, 10F);
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            Controls.Add(toolStrip);
        }

        public int ActiveViewIndex { get; set; }
        public bool DisplayGroupTree { get; set; }
        public string SelectionFormula { get; set; }
        public string ViewTimeSelectionFormula { get; set; }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                // Unlike the Crystal Reports viewer, which renders report pages, this stub only
                // shows the source's ToString text in a read-only text box.
                page.Text = value == null ? "" : value.ToString().Replace("\n", "\r\n").Replace("\r\r", "\r");
            }
        }
    }
}
