using System.Drawing;
using System.Windows.Forms;

namespace QuadeRio
{
    /// <summary>
    /// A message box owned by a hidden top-most form, so it shows above every other window even
    /// when it is raised from the conversion thread.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            using (Form topmostForm = new Form())
            {
                topmostForm.Size = new Size(1, 1);
                topmostForm.StartPosition = FormStartPosition.Manual;
                topmostForm.Location = new Point(SystemInformation.VirtualScreen.Bottom + 10, SystemInformation.VirtualScreen.Right + 10);
                topmostForm.ShowInTaskbar = false;
                topmostForm.TopMost = true;
                topmostForm.Show();
                topmostForm.Focus();
                topmostForm.BringToFront();
                return MessageBox.Show(topmostForm, message, title, buttons);
            }
        }
    }
}
