using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Formats.Mbox;
using Aspose.Email.Mail;
using Aspose.Email.Outlook.Pst;
using Microsoft.Win32;

namespace QuadeRio
{
    public partial class frmMainControl
    {
        int iOutputEMLType;
        // Files and messages of the current run that could not be converted.
        int iFailedItems;

        private bool InitialiseFormItems()
        {
            if (!string.IsNullOrEmpty(strApplicationTitle))
                this.Text = strApplicationTitle;
            draw_title();
            progressBar1.Value = 0;
            progressBar2.Value = 0;
            label4.Text = string.Empty;
            return true;
        }

        /// <summary>
        /// Lists every mbox file and single EML message under the chosen folder. Paths are kept
        /// with Windows separators, which the conversion routines split on.
        /// </summary>
        private void btnBrowseSource_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog(this) != DialogResult.OK)
                return;
            strSourceDirectory = folderBrowserDialog1.SelectedPath.TrimEnd(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
            txtSourceDirectory.Text = strSourceDirectory;
            srcMboxFiles.Clear();
            dgvFiles.Rows.Clear();
            foreach (string strFile in Directory.GetFiles(folderBrowserDialog1.SelectedPath, "*", SearchOption.AllDirectories))
            {
                if (strFile.EndsWith(".msf", StringComparison.OrdinalIgnoreCase))
                    continue;
                string strFirstLine;
                using (StreamReader sr = new StreamReader(strFile))
                    strFirstLine = sr.ReadLine();
                // An mbox starts with its "From " separator line, a single message with a header.
                if (strFirstLine == null || !(strFirstLine.StartsWith("From ") || Regex.IsMatch(strFirstLine, @"^[\x21-\x39\x3B-\x7E]+:")))
                    continue;
                srcMboxFiles.Add(strFile.Replace(Path.DirectorySeparatorChar, '\\'));
                dgvFiles.Rows.Add(srcMboxFiles.Count, srcMboxFiles[srcMboxFiles.Count - 1]);
            }
            btnConvert.Enabled = true;
        }

        private void btnBrowseTarget_Click(object sender, EventArgs e)
        {
            if (RadMainCategories.SelectedIndex == 1)
            {
                saveFileDialog1.Filter = "Outlook data file (*.pst)|*.pst";
                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                    txtTargetPath.Text = saveFileDialog1.FileName.Replace(Path.DirectorySeparatorChar, '\\');
            }
            else if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
                txtTargetPath.Text = folderBrowserDialog1.SelectedPath.Replace(Path.DirectorySeparatorChar, '\\');
        }

        /// <summary>
        /// The naming option applies to the formats that write one file per message: not to
        /// Notes, PST or MBOX.
        /// </summary>
        private void RadMainCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iFormat = RadMainCategories.SelectedIndex;
            RadSubSets.Enabled = iFormat != 0 && iFormat != 1 && iFormat != 5;
        }

        private void RadSubSets_SelectedIndexChanged(object sender, EventArgs e)
        {
            indexdatefolder = RadSubSets.SelectedIndex;
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            ThreadStart[] routines = { ConvertToNotes, ConvertToPst, ConvertToMsg, ConvertToEml,
                ConvertToEml, ConvertToSingleMbox, ConvertToHtml, ConvertToPdf, ConvertToHtml,
                ConvertToPrintedPdf, ConvertToDoc, ConvertToDocx };
            iOutputEMLType = RadMainCategories.SelectedIndex;
            string strTarget = txtTargetPath.Text.Trim();
            try
            {
                // The PST target is a file, so its folder is created; every other target is a folder.
                if (iOutputEMLType == 1 && strTarget.LastIndexOf('\\') > 0)
                    strTarget = strTarget.Remove(strTarget.LastIndexOf('\\'));
                Directory.CreateDirectory(strTarget);
                Directory.CreateDirectory(Path.GetTempPath() + "TEMP");
            }
            catch (Exception ex)
            {
                TopMostMessageBox.Show(ex.Message, strMessageBoxCaption);
                return;
            }
            blStopConvert = false;
            iFailedItems = 0;
            btnConvert.Enabled = false;
            btnBrowseSource.Enabled = false;
            btnBrowseTarget.Enabled = false;
            RadMainCategories.Enabled = false;
            RadSubSets.Enabled = false;
            txtTargetPath.Enabled = false;
            UpdateProgress(-1);
            ThreadStart routine = routines[iOutputEMLType];
            thMain = new Thread(delegate () { routine(); gotoDefaultStatus(); });
            thMain.IsBackground = true;
            thMain.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            blStopConvert = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmMainControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            blStopConvert = true;
            if (thMain != null && thMain.IsAlive)
                thMain.Abort();
            destroyWord();
        }

        /// <summary>Gives the controls back once a conversion has ended; callable from any thread.</summary>
        private void gotoDefaultStatus()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(gotoDefaultStatus));
                return;
            }
            btnConvert.Enabled = true;
            btnBrowseSource.Enabled = true;
            btnBrowseTarget.Enabled = true;
            RadMainCategories.Enabled = true;
            txtTargetPath.Enabled = true;
            RadMainCategories_SelectedIndexChanged(this, EventArgs.Empty);
            progressBar2.Style = ProgressBarStyle.Blocks;
            progressBar2.Value = progressBar2.Maximum;
        }

        /// <summary>-1 starts a run; any other value is the number of the message being converted.</summary>
        private void UpdateProgress(int iValue)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<int>(UpdateProgress), iValue);
                return;
            }
            if (iValue == -1)
            {
                progressBar1.Value = 0;
                progressBar2.Value = 0;
                progressBar2.Style = ProgressBarStyle.Marquee;
                label4.Text = string.Empty;
                return;
            }
            progressBar1.Value = iValue % (progressBar1.Maximum + 1);
        }

        private void ShowAnyMessageMainThread(int num)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<int>(ShowAnyMessageMainThread), num);
                return;
            }
            label4.Text = m_strExportStatisticsFileName;
            UpdateProgress(num);
        }

        private void ActivateWindow()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ActivateWindow));
                return;
            }
            Activate();
        }

        private void destroyWord()
        {
            try
            {
                if (useOffice != null)
                    useOffice.CloseWord();
            }
            catch
            {
            }
            useOffice = null;
        }

        /// <summary>
        /// Every message of the mbox gets the output that ReadMaildirFolderStructure gives a single
        /// message, numbered from 1 within the mbox.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, MboxrdStorageReader reader, FolderInfo folderInfo, string folderPath, string strTreePath, string strCurrentFolder)
        {
            int num = 0;
            MailMessage message;
            while (!blStopConvert && (message = reader.ReadNextMessage()) != null)
            {
                num++;
                ReadMaildirFolderStructure(num, iSavingType, folderInfo, folderPath, strTreePath, strCurrentFolder, message);
            }
        }

        /// <summary>The line that a completion message gets when files or messages failed.</summary>
        private string FailureNote()
        {
            return iFailedItems == 0 ? "" : "\n" + iFailedItems + " file(s) or message(s) could not be converted.";
        }

        /// <summary>The folder that holds the target, opened after a Notes run.</summary>
        private string ConfigParentPath(string strPath)
        {
            int iPos = strPath.LastIndexOf('\\');
            return iPos > 0 ? strPath.Substring(0, iPos) : strPath;
        }

        /// <summary>The program registered for web links, opened after a run.</summary>
        private string GetDefaultBrowser(string strPath)
        {
            object objCommand = Registry.GetValue(@"HKEY_CLASSES_ROOT\http\shell\open\command", "", "");
            Match match = Regex.Match(Convert.ToString(objCommand), "^\"([^\"]+)\"|^(\\S+)");
            return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
        }

        /// <summary>The status log of a run, in the target folder.</summary>
        private string GetStatusLogFilePath(string strPath)
        {
            return strPath + "\\" + "status.log";
        }

        /// <summary>Outlook, which opens the PST after a run.</summary>
        private string getOutlookPath(string strPath)
        {
            return Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE", "", ""));
        }
    }
}
