using System;
using System.Windows.Forms;

namespace QuadeRio
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. There is no licence key in this program, so
        /// it always runs as the trial.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmMainControl frmMain = new frmMainControl();
            frmMain.blDemo = true;
            frmMain.strApplicationTitle = "Thunderbird to Domino";
            frmMain.strMessageBoxCaption = "Thunderbird to Domino";
            Application.Run(frmMain);
        }
    }
}
