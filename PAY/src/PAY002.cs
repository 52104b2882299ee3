/*
 * The main MDI window, whose menu items each open one work screen inside it. A public static flag
 * per screen stops a second copy from opening while one is already up. The PAY305 entry first asks
 * for a returned media file and hands its path to PAY30500 through a static field. SetReturnValue
 * lets a finished screen request the next one; only PAY204 is handled, and it leads to PAY205.
 */
using System;
using System.Windows.Forms;

namespace PAY
{
    /// <summary>
    /// PAY002 主畫面
    /// </summary>
    public class PAY002 : Form
    {
        //各作業視窗是否已開啟
        public static bool Win103 = false;
        public static bool Win202 = false;
        public static bool Win204 = false;
        public static bool Win301 = false;
        public static bool Win305 = false;
        public static bool Win501 = false;
        public static bool Win503 = false;

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnuPAY103;
        private ToolStripMenuItem mnuPAY202;
        private ToolStripMenuItem mnuPAY204;
        private ToolStripMenuItem mnuPAY301;
        private ToolStripMenuItem mnuPAY305;
        private ToolStripMenuItem mnuPAY501;
        private ToolStripMenuItem mnuPAY503;
        /// <summary>
        /// Used only by the PAY305 entry; .dat files are offered first.
        /// </summary>
        private OpenFileDialog openFileDialog1;

        public PAY002()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PAY002));
            this.menuStrip1 = new MenuStrip();
            this.mnuPAY103 = new ToolStripMenuItem();
            this.mnuPAY202 = new ToolStripMenuItem();
            this.mnuPAY204 = new ToolStripMenuItem();
            this.mnuPAY301 = new ToolStripMenuItem();
            this.mnuPAY305 = new ToolStripMenuItem();
            this.mnuPAY501 = new ToolStripMenuItem();
            this.mnuPAY503 = new ToolStripMenuItem();
            this.openFileDialog1 = new OpenFileDialog();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.mnuPAY103,
            this.mnuPAY501,
            this.mnuPAY202,
            this.mnuPAY204,
            this.mnuPAY301,
            this.mnuPAY305,
            this.mnuPAY503});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1024, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // mnuPAY103 .. mnuPAY503
            // 
            this.mnuPAY103.Name = "mnuPAY103";
            this.mnuPAY103.Text = "付款項目資料設定";
            this.mnuPAY103.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY202.Name = "mnuPAY202";
            this.mnuPAY202.Text = "每次代發資料匯入匯出";
            this.mnuPAY202.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY204.Name = "mnuPAY204";
            this.mnuPAY204.Text = "郵局媒體檔案製作";
            this.mnuPAY204.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY301.Name = "mnuPAY301";
            this.mnuPAY301.Text = "客戶基本資料列印";
            this.mnuPAY301.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY305.Name = "mnuPAY305";
            this.mnuPAY305.Text = "代發結果詳情表";
            this.mnuPAY305.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY501.Name = "mnuPAY501";
            this.mnuPAY501.Text = "客戶基本資料匯入匯出";
            this.mnuPAY501.Click += new EventHandler(this.Menu_Click);
            this.mnuPAY503.Name = "mnuPAY503";
            this.mnuPAY503.Text = "檔案回復作業";
            this.mnuPAY503.Click += new EventHandler(this.Menu_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "回送媒體檔案(*.dat)|*.dat|所有檔案(*.*)|*.*";
            this.openFileDialog1.Title = "請選擇郵局回送的媒體檔案";
            // 
            // PAY002
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 700);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "PAY002";
            this.Text = "郵局代發作業";
            this.WindowState = FormWindowState.Maximized;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Menu items are told apart by Name, so each item's Name must equal its case label.
        /// </summary>
        private void Menu_Click(object sender, EventArgs e)
        {
            // Each flag is set when its screen opens and cleared by the screen when it closes.
            switch (((ToolStripMenuItem)sender).Name)
            {
                case "mnuPAY103":
                    if (!Win103) { Win103 = true; ShowChild(new PAY103()); }
                    break;
                case "mnuPAY202":
                    if (!Win202) { Win202 = true; ShowChild(new PAY202()); }
                    break;
                case "mnuPAY204":
                    // PAY204 is the only screen constructed with a reference to this form.
                    if (!Win204) { Win204 = true; ShowChild(new PAY204(this)); }
                    break;
                case "mnuPAY301":
                    if (!Win301) { Win301 = true; ShowChild(new PAY301()); }
                    break;
                case "mnuPAY305":
                    // PAY305 and its preview read the returned media file named here.
                    if (!Win305 && openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // Set before PAY305 is built, so the path is already in place when the new
                        // screen starts.
                        PAY30500.FileName = openFileDialog1.FileName;
                        Win305 = true;
                        ShowChild(new PAY305());
                    }
                    break;
                case "mnuPAY501":
                    if (!Win501) { Win501 = true; ShowChild(new PAY501()); }
                    break;
                case "mnuPAY503":
                    if (!Win503) { Win503 = true; ShowChild(new PAY503()); }
                    break;
            }
        }

        private void ShowChild(Form child)
        {
            // MdiParent must be set before Show so the child opens inside this window. Show is
            // modeless, so the click handler returns at once.
            child.MdiParent = this;
            child.Show();
        }

        /// <summary>
        /// 作業完成後的下一步：PAY204 之後為 PAY205 媒體檔案總數核對
        /// </summary>
        public void SetReturnValue(string strFormName, object objValue)
        {
            // Form names other than PAY204 are ignored.
            switch (strFormName)
            {
                case "PAY204":
                    // Opened after the current click has ended, when PAY204 has set
                    // PAY205.DefaultPath and closed.
                    BeginInvoke(new MethodInvoker(delegate { ShowChild(new PAY205()); }));
                    // PAY205 has no open flag here, so each call opens a new one.
                    break;
            }
        }
    }
}
