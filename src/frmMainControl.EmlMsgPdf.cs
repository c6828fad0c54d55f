/*
 * Converts each mailbox listed in srcMboxFiles into output under the folder typed in
 * txtTargetPath. There are four variants, and they differ only in their loop form and in the
 * integer they pass to the shared readers. For each entry, a one-message probe with the Aspose
 * mbox reader decides whether the file goes to ReadFolderStructure as mbox or to
 * ReadMaildirFolderStructure as maildir. Before that hand-off, the entry's path relative to
 * strSourceDirectory is mirrored as nested folders below a root named after the source directory.
 * The methods share form state: strSourceDirectory and srcMboxFiles must be filled before a call,
 * blStopConvert is polled once per entry, iFailedItems counts entries that threw, and
 * m_strExportStatisticsFileName receives a short display name. After the walk, each method shows a
 * summary, shows an extra prompt when blDemo is set, and opens the target through Explorer and
 * GetDefaultBrowser.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Aspose.Email.Formats.Mbox;
using Aspose.Email.Mail;

namespace QuadeRio
{
	/// <summary>
	/// Summary description for frmMainControl.
	/// </summary>
	public partial class frmMainControl : System.Windows.Forms.Form
	{
        #region Convert to EML

        /// <summary>
        /// This walks every entry of srcMboxFiles, rebuilds its relative folder path under the
        /// destination, and passes each mailbox on with the value 2. It then shows the summary,
        /// shows the reminder when blDemo is set, and opens the destination. The other
        /// ConvertTo methods repeat these steps and differ in the value passed.
        /// </summary>
        void ConvertToEml()
        {
            // The outer try only catches what the per-file handler does not, such as reading
            // strSourceDirectory.Length or the steps after the walk other than the browser launch.
            // Such an error ends the method with its message in a plain MessageBox.
            try
            {
                // Length of the source root, read once before the walk. Every entry is later cut
                // after iLength + 1 characters to drop the root and its separator. Example: root
                // D:\Mail has length 7, so D:\Mail\Work\Inbox.mbox becomes Work\Inbox.mbox.
                int iLength = strSourceDirectory.Length;
                // Entries are handled strictly in list order, and for maildir entries i itself is
                // passed to ReadMaildirFolderStructure.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // A failure on one file is counted here, so the walk moves on to the next
                    // entry instead of reaching the outer handler.
                    try
                    {
                        // Decided once per entry, then read twice more: when the last path segment
                        // is handled and when the entry is dispatched.
                        bool blMbox = true;
                        #region Checking the Mailbox type
                        // The probe reads one message with the mbox reader. A null result marks
                        // the file as maildir (blMbox false). If opening or reading throws, blMbox
                        // keeps its default of true and the file goes down the mbox path.
                        try
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            // The using declaration on the stream closes it when this try block
                            // ends, whether the probe returns or throws.
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                            // Only the first message is read, and its contents are discarded; only
                            // whether it is null matters.
                            MailMessage mMessage = reader.ReadNextMessage();
                            if (mMessage != null)
                            {
                            }
                            else 
                            {
                                blMbox = false;
                            }
                            // This Dispose runs only on the normal path. If ReadNextMessage
                            // throws, it is skipped and only the stream's using declaration cleans
                            // up.
                            reader.Dispose();
                        }
                        catch { }
                        #endregion
                        // The stop flag is polled after the probe, so a stop requested during the
                        // run still lets the current entry be probed but not converted. The break
                        // leaves the loop, and the summary then reports that the migration
                        // stopped.
                        if (blStopConvert == true) break;
                        #region Generate source files properties

                        // File Name - Source
                        string strSrcFileName = string.Empty;
                        // Position of the last backslash in the full entry path, used to split off
                        // the file name.
                        int iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        // The display name is updated only when the path holds a backslash.
                        // Otherwise m_strExportStatisticsFileName keeps the previous file's
                        // name.
                        if (iFileName != -1)
                        {
                            strSrcFileName = srcMboxFiles[i].ToString().Substring(iFileName + 1);
                            string lblCurrentFile1 = strSrcFileName;
                            // Names longer than 40 characters keep only their last 40 and gain a
                            // leading ellipsis. Example: a 52-character name loses its first 12
                            // characters and is shown as "..." plus the remaining 40, 43
                            // characters in all.
                            if (lblCurrentFile1.Length > 40)
                            {
                                lblCurrentFile1 = lblCurrentFile1.Remove(0, lblCurrentFile1.Length - 40);
                                lblCurrentFile1 = "..." + lblCurrentFile1;
                            }
                            // The shared field is overwritten for each entry that reaches this
                            // point.
                            m_strExportStatisticsFileName = lblCurrentFile1;
                            // Everything from the last dot onward is dropped, so Inbox.mbox
                            // becomes Inbox; a name with no dot is kept whole.
                            iFileName = strSrcFileName.LastIndexOf('.');
                            if (iFileName != -1) strSrcFileName = strSrcFileName.Substring(0, iFileName);
                        }

                        #region Create main destination folder
                        // Root folder - Destination
                        string strMainFolder = string.Empty;
                        string strRootFolder = string.Empty;
                        // The destination root is named after the last segment of
                        // strSourceDirectory, not after the entry, so every entry lands under the
                        // same root.
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strRootFolder = strSourceDirectory.Substring(iFileName + 1);
                            // A trailing .pst is dropped only when the segment is longer than four
                            // characters and the suffix is lowercase. Archive.PST, or a segment
                            // that is exactly .pst, stays as it is.
                            if (strRootFolder.Length > 4)
                            {
                                string strExtn = strRootFolder.Substring(strRootFolder.Length - 4, 4);
                                if (strExtn == ".pst") strRootFolder = strRootFolder.Remove(strRootFolder.Length - 4);
                            }
                            strMainFolder = strRootFolder;
                            try
                            {
                                // strMainFolder is set to the combined path before CreateDirectory
                                // runs. If creation throws, the empty catch lets the later steps
                                // go on with that path anyway.
                                strMainFolder = txtTargetPath.Text + "\\" + strMainFolder;
                                if (!Directory.Exists(strMainFolder))
                                {
                                    Directory.CreateDirectory(strMainFolder);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            // A source root with no backslash gives no root folder, and output
                            // goes straight into the target path.
                            strMainFolder = txtTargetPath.Text;
                        }
                        #endregion Create main destination folder

                        #region echo file path
                        string strSourceFile = srcMboxFiles[i].ToString().Substring(iLength + 1);
                        // The same lowercase .pst rule used for the root folder is applied to the
                        // relative path; the length test keeps Substring from failing on a path
                        // shorter than four characters.
                        if (strSourceFile.Length > 4)
                        {
                            string strExtn = strSourceFile.Substring(strSourceFile.Length - 4, 4);
                            if (strExtn == ".pst") strSourceFile = strSourceFile.Remove(strSourceFile.Length - 4);
                        }
                        #endregion
                        // This index only decides whether the folder-mirroring loop runs. It is -1
                        // only when neither the source root nor the entry path holds a backslash,
                        // and strMainFolder then stays as set above.
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName == -1) iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        // Any .EML^ in the relative path is rewritten to .EML before the path is
                        // used to name folders.
                        strSourceFile = strSourceFile.Replace(".EML^", ".EML");
                        if (iFileName != -1)
                        {
                            #region echo file path
                            // store the remaining folder structure
                            while (iFileName != -1)
                            {
                                // Each pass looks for the first backslash in what is left of the
                                // relative path. The value iFileName had on entry only starts the
                                // loop, and only the break in the else branch ends it.
                                iFileName = strSourceFile.IndexOf('\\');

                                #region Create Folder in destination file path
                                // A leading folder segment is appended to strMainFolder, created
                                // when missing, and removed from the relative path along with its
                                // separator. Example: Work\Inbox.mbox appends Work and leaves
                                // Inbox.mbox.
                                if (iFileName != -1)
                                {
                                    string strSubFolder = strSourceFile.Substring(0, iFileName);
                                    if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        Directory.CreateDirectory(strMainFolder);
                                    }
                                    else
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                    }
                                    strSourceFile = strSourceFile.Remove(0, iFileName + 1);
                                }
                                else
                                {
                                    // The last segment is the file name itself. For mbox it
                                    // becomes one more folder, so E:\Out\Mail\Work\Inbox.mbox is
                                    // the directory handed to ReadFolderStructure. For maildir it
                                    // is not added, and strMainFolder stays at the containing
                                    // folder.
                                    string strSubFolder = strSourceFile;
                                    if (blMbox)
                                    {
                                        if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;                                         
                                            Directory.CreateDirectory(strMainFolder);
                                        }
                                        else
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;                                            
                                        }
                                    }
                                    break;
                                }
                                #endregion
                            }
                            #endregion
                        }
                        if (!blMbox)
                        {
                            // Maildir entries are handed over by index and path, with no reader.
                            // The null and empty-string arguments are passed the same way in all
                            // four variants.
                            ReadMaildirFolderStructure(i, 2, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                        }
                        else
                        {                                                                                                       
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            // The file is opened a second time, so this reader starts again at the
                            // first message; the probe's stream was already closed at the end of
                            // its try block.
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);

                            // ReadFolderStructure receives the open reader, the mirrored folder
                            // and the source path. The reader and its stream stay open until this
                            // call returns.
                            ReadFolderStructure(2, reader, null, strMainFolder, srcMboxFiles[i].ToString(), "");

                            // If ReadFolderStructure throws, this Dispose is skipped, the stream
                            // is still closed by its using declaration, and the entry is counted
                            // as failed.
                            reader.Dispose();

                        }

                        #endregion
                    }
                    catch { iFailedItems++; }
                }
                // The summary is built once the loop ends, whether the list ran out or a stop
                // request broke the loop.
                string strNext = "";
                if (blStopConvert) strNext = "Migration Stopped\n";
                else strNext = "Migration Completed.\n";
                // The trimmed target path and the text from FailureNote() follow the status line.
                strNext += "\rCloud file(s) are saved at: " + txtTargetPath.Text.Trim() + FailureNote();
                // The untrimmed text is kept for the Directory.Exists check and the Explorer
                // launch, while the message and the browser call use the trimmed text.
                string strPath = txtTargetPath.Text;
                ActivateWindow();
                TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                // When blDemo is set, a second box follows the summary; both boxes come before any
                // window is opened.
                if (blDemo)
                {
                    strNext = "Please enter your credentials to go live with this software, thanks for choosing Single ePST to Notes.";
                    TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                }
                // Explorer is started only for an existing folder. A failure to start it is not
                // caught here and lands in the outer catch.
                if (Directory.Exists(strPath))
                {
                    Process.Start("EXPLORER.EXE ", "\"" + strPath + "\"");
                }
                try
                {
                    // The default-browser launch is given the trimmed target path, and any
                    // exception from it is ignored, so it cannot end the method with an error box.
                    Process.Start(GetDefaultBrowser(txtTargetPath.Text.Trim()));
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; no counter is changed here.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Convert to MSG

        /// <summary>
        /// This follows ConvertToEml step for step and passes the value 1. It uses a
        /// while loop with a manual increment in place of a for loop.
        /// </summary>
        void ConvertToMsg()
        {
            // Apart from the loop form and the value 1, every step mirrors ConvertToEml, so a
            // change to path handling or to the summary has to be made in all four methods to keep
            // them alike.
            try
            {
                int iLength = strSourceDirectory.Length;
                // i starts at 0 and advances only at the foot of the loop body, after the per-file
                // catch. The break for blStopConvert skips the increment and leaves the loop.
                int i = 0;
                while (i < srcMboxFiles.Count)
                {
                    try
                    {
                        // Reset to true for each entry, so one file's probe result never carries
                        // over to the next.
                        bool blMbox = true;
                        #region Checking the Mailbox type
                        try
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                            // A file that opens but yields no first message is routed to the
                            // maildir reader later on.
                            MailMessage mMessage = reader.ReadNextMessage();
                            if (mMessage != null)
                            {
                            }
                            else
                            {
                                blMbox = false;
                            }
                            reader.Dispose();
                        }
                        catch { }
                        #endregion
                        // In this method the flag is read only here and in the summary. A stop set
                        // while a reader call is running takes effect, at the earliest, at the
                        // next entry's check.
                        if (blStopConvert == true) break;
                        #region Generate source files properties

                        // File Name - Source
                        string strSrcFileName = string.Empty;
                        int iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strSrcFileName = srcMboxFiles[i].ToString().Substring(iFileName + 1);
                            string lblCurrentFile1 = strSrcFileName;
                            if (lblCurrentFile1.Length > 40)
                            {
                                lblCurrentFile1 = lblCurrentFile1.Remove(0, lblCurrentFile1.Length - 40);
                                lblCurrentFile1 = "..." + lblCurrentFile1;
                            }
                            m_strExportStatisticsFileName = lblCurrentFile1;
                            iFileName = strSrcFileName.LastIndexOf('.');
                            if (iFileName != -1) strSrcFileName = strSrcFileName.Substring(0, iFileName);
                        }

                        #region Create main destination folder
                        // Root folder - Destination
                        string strMainFolder = string.Empty;
                        string strRootFolder = string.Empty;
                        // The root folder name and its path are recomputed for every entry, though
                        // they depend only on strSourceDirectory and txtTargetPath.
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strRootFolder = strSourceDirectory.Substring(iFileName + 1);
                            if (strRootFolder.Length > 4)
                            {
                                string strExtn = strRootFolder.Substring(strRootFolder.Length - 4, 4);
                                if (strExtn == ".pst") strRootFolder = strRootFolder.Remove(strRootFolder.Length - 4);
                            }
                            strMainFolder = strRootFolder;
                            try
                            {
                                strMainFolder = txtTargetPath.Text + "\\" + strMainFolder;
                                // Directory.CreateDirectory also creates any missing parents of
                                // the target path.
                                if (!Directory.Exists(strMainFolder)) Directory.CreateDirectory(strMainFolder);
                            }
                            catch { }
                        }
                        else
                        {
                            strMainFolder = txtTargetPath.Text;
                        }
                        #endregion Create main destination folder

                        #region echo file path
                        // The relative path depends on every entry starting with
                        // strSourceDirectory plus a separator, as in ConvertToEml. An
                        // entry that is too short throws and is skipped by the per-file catch.
                        string strSourceFile = srcMboxFiles[i].ToString().Substring(iLength + 1);
                        if (strSourceFile.Length > 4)
                        {
                            string strExtn = strSourceFile.Substring(strSourceFile.Length - 4, 4);
                            if (strExtn == ".pst") strSourceFile = strSourceFile.Remove(strSourceFile.Length - 4);
                        }
                        #endregion
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName == -1) iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        strSourceFile = strSourceFile.Replace(".EML^", ".EML");
                        if (iFileName != -1)
                        {
                            #region echo file path
                            // store the remaining folder structure
                            while (iFileName != -1)
                            {
                                // With a relative path A\B\box, the passes append A and then B;
                                // the third pass finds no backslash and reaches the else branch
                                // with box.
                                iFileName = strSourceFile.IndexOf('\\');

                                #region Create Folder in destination file path
                                if (iFileName != -1)
                                {
                                    string strSubFolder = strSourceFile.Substring(0, iFileName);
                                    if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        Directory.CreateDirectory(strMainFolder);
                                    }
                                    else
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                    }
                                    strSourceFile = strSourceFile.Remove(0, iFileName + 1);
                                }
                                else
                                {
                                    // For maildir, the break is reached without touching
                                    // strMainFolder, so the folder passed on is the one holding
                                    // the entry.
                                    string strSubFolder = strSourceFile;
                                    if (blMbox)
                                    {
                                        if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                            Directory.CreateDirectory(strMainFolder);
                                        }
                                        else
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        }
                                    }
                                    break;
                                }
                                #endregion
                            }
                            #endregion
                        }
                        if (!blMbox)
                        {
                            // The value 1 is the only argument that differs from the maildir call
                            // in ConvertToEml.
                            ReadMaildirFolderStructure(i, 1, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                        }
                        else
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                            // As in every variant, the integer comes first and the reader second
                            // in this call.
                            ReadFolderStructure(1, reader, null, strMainFolder, srcMboxFiles[i].ToString(), "");

                            reader.Dispose();
                        }

                        #endregion
                    }
                    catch { iFailedItems++; }
                    // Reached after both success and a caught failure, which keeps the while loop
                    // from repeating a failing entry.
                    i++;
                }
                string strNext = "";
                if (blStopConvert) strNext = "Migration Stopped\n";
                else strNext = "Migration Completed.\n";
                // The status line depends only on blStopConvert, so a run in which entries failed
                // still reports completion; any failure detail comes from FailureNote().
                strNext += "\rCloud file(s) are saved at: " + txtTargetPath.Text.Trim() + FailureNote();
                string strPath = txtTargetPath.Text;
                ActivateWindow();
                TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                if (blDemo)
                {
                    strNext = "Please enter your credentials to go live with this software, thanks for choosing Single ePST to Notes.";
                    TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                }
                if (Directory.Exists(strPath))
                {
                    // The path is wrapped in quotes so that a target with spaces reaches Explorer
                    // as one argument.
                    Process.Start("EXPLORER.EXE ", "\"" + strPath + "\"");
                }
                try
                {
                    Process.Start(GetDefaultBrowser(txtTargetPath.Text.Trim()));
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Errors raised before the loop or while opening Explorer end here, after any
                // earlier boxes have already been shown.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Convert to PDF

        /// <summary>
        /// This matches ConvertToEml except for the value 5 passed on. It uses the same
        /// while loop and manual increment as ConvertToMsg.
        /// </summary>
        void ConvertToPdf()
        {
            // Errors before the loop, such as a null strSourceDirectory, go straight to the outer
            // catch, and no summary is shown.
            try
            {
                int iLength = strSourceDirectory.Length;
                int i = 0;
                // srcMboxFiles.Count is read on each pass, so the bound is whatever the list holds
                // at each check.
                while (i < srcMboxFiles.Count)
                {
                    try
                    {
                        bool blMbox = true;
                        #region Checking the Mailbox type
                        try
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            // If opening the file fails, for example on a missing or locked file,
                            // blMbox stays true. The entry then goes down the mbox path, where
                            // opening the file again throws after its folders were created, and
                            // the entry is counted in iFailedItems.
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                            MailMessage mMessage = reader.ReadNextMessage();
                            if (mMessage != null)
                            {
                            }
                            else
                            {
                                blMbox = false;
                            }
                            reader.Dispose();
                        }
                        catch { }
                        #endregion

                        // A stop request leaves the loop before any folder for this entry is
                        // created.
                        if (blStopConvert == true) break;
                        #region Generate source files properties

                        // File Name - Source
                        string strSrcFileName = string.Empty;
                        int iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strSrcFileName = srcMboxFiles[i].ToString().Substring(iFileName + 1);
                            string lblCurrentFile1 = strSrcFileName;
                            // The 40-character cut only applies to longer names, so a name of
                            // exactly 40 characters is shown unchanged and without an ellipsis.
                            if (lblCurrentFile1.Length > 40)
                            {
                                lblCurrentFile1 = lblCurrentFile1.Remove(0, lblCurrentFile1.Length - 40);
                                lblCurrentFile1 = "..." + lblCurrentFile1;
                            }
                            m_strExportStatisticsFileName = lblCurrentFile1;
                            iFileName = strSrcFileName.LastIndexOf('.');
                            if (iFileName != -1) strSrcFileName = strSrcFileName.Substring(0, iFileName);
                        }

                        #region Create main destination folder
                        // Root folder - Destination
                        string strMainFolder = string.Empty;
                        string strRootFolder = string.Empty;
                        // Example: strSourceDirectory C:\Data\Old.pst gives the segment Old.pst,
                        // which is longer than four characters and ends in .pst, so the root
                        // folder is Old and the output root is the target path plus \Old.
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strRootFolder = strSourceDirectory.Substring(iFileName + 1);
                            if (strRootFolder.Length > 4)
                            {
                                string strExtn = strRootFolder.Substring(strRootFolder.Length - 4, 4);
                                if (strExtn == ".pst") strRootFolder = strRootFolder.Remove(strRootFolder.Length - 4);
                            }
                            strMainFolder = strRootFolder;
                            try
                            {
                                strMainFolder = txtTargetPath.Text + "\\" + strMainFolder;
                                if (!Directory.Exists(strMainFolder))
                                {
                                    Directory.CreateDirectory(strMainFolder);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            strMainFolder = txtTargetPath.Text;
                        }
                        #endregion Create main destination folder

                        #region echo file path
                        // Example: with root C:\Data (length 7) and entry C:\Data\Team\box.pst,
                        // the slice after eight characters is Team\box.pst, and the .pst suffix is
                        // removed to give Team\box.
                        string strSourceFile = srcMboxFiles[i].ToString().Substring(iLength + 1);
                        if (strSourceFile.Length > 4)
                        {
                            string strExtn = strSourceFile.Substring(strSourceFile.Length - 4, 4);
                            if (strExtn == ".pst") strSourceFile = strSourceFile.Remove(strSourceFile.Length - 4);
                        }
                        #endregion
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName == -1) iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        strSourceFile = strSourceFile.Replace(".EML^", ".EML");
                        if (iFileName != -1)
                        {
                            #region echo file path
                            // store the remaining folder structure
                            while (iFileName != -1)
                            {
                                // For Team\box, the first pass appends Team, and the second finds
                                // no backslash and handles box.
                                iFileName = strSourceFile.IndexOf('\\');

                                #region Create Folder in destination file path
                                if (iFileName != -1)
                                {
                                    string strSubFolder = strSourceFile.Substring(0, iFileName);
                                    if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        Directory.CreateDirectory(strMainFolder);
                                    }
                                    else
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                    }
                                    strSourceFile = strSourceFile.Remove(0, iFileName + 1);
                                }
                                else
                                {
                                    // With blMbox true, the last segment, box in the example,
                                    // becomes the folder passed on; with it false, the Team folder
                                    // is passed.
                                    string strSubFolder = strSourceFile;
                                    if (blMbox)
                                    {
                                        if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                            Directory.CreateDirectory(strMainFolder);
                                        }
                                        else
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        }
                                    }
                                    break;
                                }
                                #endregion
                            }
                            #endregion
                        }
                        
                        // The blMbox result from the probe at the top of the iteration decides the
                        // route here. Nothing in between re-checks the file.
                        if (!blMbox)
                        {
                            // The value 5 is the only argument that differs from the maildir calls
                            // in the other variants.
                            ReadMaildirFolderStructure(i, 5, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                        }
                        else
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                          
                            // ReadFolderStructure reads from this second reader, which starts at
                            // the first message of the file.
                            ReadFolderStructure(5, reader, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                            // This Dispose runs only when ReadFolderStructure returns normally.
                            reader.Dispose();                               
                        }
                        #endregion
                    }
                    catch { iFailedItems++; }
                    // The increment sits outside the per-file try, so it runs whether or not the
                    // entry failed.
                    i++;
                }
                string strNext = "";
                if (blStopConvert) strNext = "Migration Stopped\n";
                else strNext = "Migration Completed.\n";
                // The summary names the trimmed target path, not the mirrored subfolders created
                // during the walk.
                strNext += "\rCloud file(s) are saved at: " + txtTargetPath.Text.Trim() + FailureNote();
                string strPath = txtTargetPath.Text;
                ActivateWindow();
                TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                // The demo box appears only after the summary box, and only when blDemo is set.
                if (blDemo)
                {
                    strNext = "Please enter your credentials to go live with this software, thanks for choosing Single ePST to Notes.";
                    TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                }
                if (Directory.Exists(strPath))
                {
                    // This Process.Start is outside the local try around the browser launch; if it
                    // throws, the browser launch below never runs.
                    Process.Start("EXPLORER.EXE ", "\"" + strPath + "\"");
                }
                try
                {
                    // Whatever GetDefaultBrowser returns for the trimmed target path is started as
                    // a process; exceptions from either call are swallowed.
                    Process.Start(GetDefaultBrowser(txtTargetPath.Text.Trim()));
                }
                catch { }
            }
            catch (Exception ex)
            {
                // The outer catch shows only the message text, so the entry being processed is not
                // named.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Convert to printed PDF

        /// <summary>
        /// This matches ConvertToEml, with a for loop and the value 6 passed on.
        /// </summary>
        void ConvertToPrintedPdf()
        {
            // Like the other variants, this one needs strSourceDirectory and srcMboxFiles set
            // before it is called.
            try
            {
                int iLength = strSourceDirectory.Length;
                // A for loop as in ConvertToEml; the break on blStopConvert leaves it without
                // advancing i.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // The probe result for this entry alone controls both the last folder
                        // segment and the choice of reader.
                        bool blMbox = true;
                        #region Checking the Mailbox type
                        try
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);
                            // Only whether a first message exists is tested; the message is not
                            // kept.
                            MailMessage mMessage = reader.ReadNextMessage();
                            if (mMessage != null)
                            {
                            }
                            else
                            {
                                blMbox = false;
                            }
                            reader.Dispose();
                        }
                        catch { }
                        #endregion

                        // Any entries after this point are neither probed nor counted once the
                        // stop flag is seen.
                        if (blStopConvert == true) break;
                        #region Generate source files properties

                        // File Name - Source
                        string strSrcFileName = string.Empty;
                        int iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strSrcFileName = srcMboxFiles[i].ToString().Substring(iFileName + 1);
                            string lblCurrentFile1 = strSrcFileName;
                            // Names of 41 characters or more are cut to their last 40 with an
                            // ellipsis in front.
                            if (lblCurrentFile1.Length > 40)
                            {
                                lblCurrentFile1 = lblCurrentFile1.Remove(0, lblCurrentFile1.Length - 40);
                                lblCurrentFile1 = "..." + lblCurrentFile1;
                            }
                            m_strExportStatisticsFileName = lblCurrentFile1;
                            iFileName = strSrcFileName.LastIndexOf('.');
                            if (iFileName != -1) strSrcFileName = strSrcFileName.Substring(0, iFileName);
                        }

                        #region Create main destination folder
                        // Root folder - Destination
                        string strMainFolder = string.Empty;
                        string strRootFolder = string.Empty;
                        // The root folder depends on strSourceDirectory, not on the entry, so the
                        // same root is used for each entry in a run.
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        if (iFileName != -1)
                        {
                            strRootFolder = strSourceDirectory.Substring(iFileName + 1);
                            if (strRootFolder.Length > 4)
                            {
                                string strExtn = strRootFolder.Substring(strRootFolder.Length - 4, 4);
                                // Only a lowercase .pst suffix is removed from the root segment.
                                if (strExtn == ".pst") strRootFolder = strRootFolder.Remove(strRootFolder.Length - 4);
                            }
                            strMainFolder = strRootFolder;
                            try
                            {
                                // The root folder path is formed even if creating it fails, since
                                // the assignment comes first.
                                strMainFolder = txtTargetPath.Text + "\\" + strMainFolder;
                                if (!Directory.Exists(strMainFolder))
                                {
                                    Directory.CreateDirectory(strMainFolder);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            // With no backslash in strSourceDirectory, the target path itself is
                            // the base for the mirrored folders.
                            strMainFolder = txtTargetPath.Text;
                        }
                        #endregion Create main destination folder

                        #region echo file path
                        // This slice relies on each entry starting with strSourceDirectory
                        // followed by one separator character.
                        string strSourceFile = srcMboxFiles[i].ToString().Substring(iLength + 1);
                        if (strSourceFile.Length > 4)
                        {
                            string strExtn = strSourceFile.Substring(strSourceFile.Length - 4, 4);
                            if (strExtn == ".pst") strSourceFile = strSourceFile.Remove(strSourceFile.Length - 4);
                        }
                        #endregion
                        iFileName = strSourceDirectory.LastIndexOf('\\');
                        // The fallback to the entry path lets mirroring still run when the source
                        // root has no backslash but the entry does.
                        if (iFileName == -1) iFileName = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        // The .EML^ rewrite happens after the .pst check, so the two changes are
                        // applied in that order.
                        strSourceFile = strSourceFile.Replace(".EML^", ".EML");
                        if (iFileName != -1)
                        {
                            #region echo file path
                            // store the remaining folder structure
                            while (iFileName != -1)
                            {
                                // The loop consumes the relative path from the left, one folder
                                // segment per pass, until no backslash remains.
                                iFileName = strSourceFile.IndexOf('\\');

                                #region Create Folder in destination file path
                                if (iFileName != -1)
                                {
                                    // Folders that already exist are reused; only missing ones are
                                    // created.
                                    string strSubFolder = strSourceFile.Substring(0, iFileName);
                                    if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        Directory.CreateDirectory(strMainFolder);
                                    }
                                    else
                                    {
                                        strMainFolder = strMainFolder + "\\" + strSubFolder;
                                    }
                                    // The segment and its trailing backslash are removed, so the
                                    // next pass starts at the following segment.
                                    strSourceFile = strSourceFile.Remove(0, iFileName + 1);
                                }
                                else
                                {
                                    string strSubFolder = strSourceFile;
                                    // Only mbox entries get a folder named after the file itself.
                                    if (blMbox)
                                    {
                                        if (!Directory.Exists(strMainFolder + "\\" + strSubFolder))
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                            Directory.CreateDirectory(strMainFolder);
                                        }
                                        else
                                        {
                                            strMainFolder = strMainFolder + "\\" + strSubFolder;
                                        }
                                    }
                                    // This break is the only exit from the mirroring loop.
                                    break;
                                }
                                #endregion
                            }
                            #endregion
                        }

                        if (!blMbox)
                        {
                            // The value 6 is the only argument that differs from the maildir calls
                            // in the other variants.
                            ReadMaildirFolderStructure(i, 6, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                        }
                        else
                        {
                            using FileStream m_sMboxFileStream = new FileStream(srcMboxFiles[i].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(m_sMboxFileStream, false);

                            // The mirrored folder, ending in the mailbox's own folder name, is
                            // passed along with the value 6 and the reopened reader.
                            ReadFolderStructure(6, reader, null, strMainFolder, srcMboxFiles[i].ToString(), "");
                            // Skipped if ReadFolderStructure throws; the entry is then counted in
                            // iFailedItems by the catch below.
                            reader.Dispose();
                        }
                        #endregion
                    }
                    catch { iFailedItems++; }
                }
                string strNext = "";
                if (blStopConvert) strNext = "Migration Stopped\n";
                else strNext = "Migration Completed.\n";
                // The status text uses the trimmed target path, followed by whatever FailureNote()
                // returns.
                strNext += "\rCloud file(s) are saved at: " + txtTargetPath.Text.Trim() + FailureNote();
                string strPath = txtTargetPath.Text;
                ActivateWindow();
                TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                // blDemo only adds a second box; it does not change the conversion above.
                if (blDemo)
                {
                    strNext = "Please enter your credentials to go live with this software, thanks for choosing Single ePST to Notes.";
                    TopMostMessageBox.Show(strNext, strMessageBoxCaption);
                }
                // The untrimmed target text decides whether Explorer is opened; an exception here
                // goes to the outer catch and the browser launch is skipped.
                if (Directory.Exists(strPath)) Process.Start("EXPLORER.EXE ", "\"" + strPath + "\"");
                try
                {
                    // Any exception from GetDefaultBrowser or from starting its result is
                    // swallowed here.
                    Process.Start(GetDefaultBrowser(txtTargetPath.Text.Trim()));
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Only errors outside the per-file handler reach this box; failures of single
                // entries are counted instead.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
	}
}
