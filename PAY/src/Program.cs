/*
 * Starts the Windows Forms application with visual styles and GDI+ default text rendering, then
 * runs a PAY002 form until it closes.
 */
using System;
using System.Windows.Forms;

namespace PAY
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new PAY002());
        }
    }
}
