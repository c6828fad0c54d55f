/*
 * Converts each file listed in srcMboxFiles into a new Unicode PST at the target path and rebuilds
 * the source folder layout beneath an Inbox-based destination folder. For each file it first
 * checks whether a message can be read as mboxrd. Files that can be read go to ReadFolderStructure
 * with a reader, and all others go to ReadMaildirFolderStructure as Maildir sources. The loop
 * relies on form state: blStopConvert ends it early, iFailedItems counts files that threw, and
 * m_strExportStatisticsFileName holds a shortened file name. When the loop finishes, the PST is
 * disposed, a summary is shown, and the output folder and the PST file are opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

//ASPOSE-Email
using Aspose.Email.Formats.Mbox;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;


namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        #region Private methods

        /// <summary>
        /// Any exception outside the per-file loop, such as a failure to create the PST, goes to
        /// the final catch, which shows its message and resets the form.
        /// </summary>
        private void ConvertToPst()
        {
            //Create a new PST
            try
            {
                //Create new PST file at the selected path.  
                PersonalStorage pstNew = PersonalStorage.Create(txtTargetPath.Text.Trim(), FileFormatVersion.Unicode);
                // The store's display name comes from the save dialog's file name, not from the
                // text box.
                pstNew.Store.ChangeDisplayName(saveFileDialog1.FileName);

                // Each file path must start with strSourceDirectory plus one separator. A path
                // shorter than that makes the later Substring throw, and the per-file catch counts
                // it as failed.
                int iLen = strSourceDirectory.Length;

                //Source MBOX files
                int iLoop = 0;

                while (iLoop < srcMboxFiles.Count)
                {
                    try
                    {
                        // blMbox is cleared only when the reader opens but returns no first
                        // message. If opening or reading throws, the empty catch leaves it true,
                        // so the file takes the mbox path.
                        bool blMbox = true;

                        try
                        {
                            using FileStream fsSource = new FileStream(srcMboxFiles[iLoop].ToString(), FileMode.Open, FileAccess.Read);
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxStorageReader = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsSource, false);
                            MailMessage msg = mboxStorageReader.ReadNextMessage();
                            if (msg == null)
                                blMbox = false;

                            mboxStorageReader.Dispose();
                        }
                        catch
                        { 
                        
                        }

                        // Cancellation is checked before any folder is created for the current
                        // file, so a cancelled run stops between files.
                        if (blStopConvert)
                            break;

                        //Default base directory
                        FolderInfo objDestinationFolder = null;

                        //UNIX - The name of the subfolder that contains all the folders for this mailbox
                        string strMailboxEntry = string.Empty;

                        // The top folder is named after the last segment of the source directory.
                        // For example, "C:\Src\Profile.msf" gives "Profile.msf", and since its
                        // last four characters are ".msf", it becomes "Profile". Replace removes
                        // every ".msf" occurrence in the name, not only the suffix.
                        int iIndex = strSourceDirectory.LastIndexOf('\\');
                        if (iIndex != -1)
                        {
                            strMailboxEntry = strSourceDirectory.Substring(iIndex + 1);
                            if (strMailboxEntry.Length > 4)
                            {
                                string strExt = strMailboxEntry.Substring(strMailboxEntry.Length - 4, 4);
                                if (strExt == ".msf")
                                    strMailboxEntry = strMailboxEntry.Replace(".msf", "");
                            }

                            try
                            {
                                // If creating the named Inbox folder throws, the existing Inbox is
                                // used instead.
                                objDestinationFolder = pstNew.CreatePredefinedFolder(strMailboxEntry, StandardIpmFolder.Inbox);
                            }
                            catch
                            {
                                objDestinationFolder = pstNew.GetPredefinedFolder(StandardIpmFolder.Inbox);
                            }
                        }
                        else
                        {
                            try
                            {
                                objDestinationFolder = pstNew.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                            }
                            catch
                            {
                                objDestinationFolder = pstNew.GetPredefinedFolder(StandardIpmFolder.Inbox);
                            }
                        }

                        // With source "C:\Src" and file "C:\Src\Profile\Mail\Work\Sent.msf", this
                        // gives "Profile\Mail\Work\Sent.msf", and the .msf step reduces it to
                        // "Profile\Mail\Work\Sent".
                        string strRelativePath = srcMboxFiles[iLoop].ToString().Substring(iLen + 1);
                        if (strRelativePath.Length > 4)
                        {
                            string strExt = strRelativePath.Substring(strRelativePath.Length - 4, 4);
                            if (strExt == ".msf")
                                strRelativePath = strRelativePath.Replace(".msf", "");
                        }

                        // Here iIndex only decides whether the folder-building block runs. When
                        // the source directory has no separator, the file path's last separator is
                        // used instead.
                        iIndex = strSourceDirectory.LastIndexOf('\\');

                        if (iIndex == -1)
                            iIndex = srcMboxFiles[iLoop].ToString().LastIndexOf('\\');

                        if (iIndex != -1)
                        {
                            int iPos = srcMboxFiles[iLoop].ToString().LastIndexOf('\\');
                            if (iPos != -1)
                            {
                                string strBufferName = srcMboxFiles[iLoop].ToString().Substring(iPos + 1);
                                string strBuffer = strBufferName;

                                // Only the last 40 characters are kept, with "..." in front. For
                                // example, a 50-character name becomes "..." plus its final 40
                                // characters, 43 in all.
                                if (strBuffer.Length > 40)
                                {
                                    strBuffer = strBuffer.Remove(0, strBuffer.Length - 40);
                                    strBuffer = "..." + strBuffer;
                                }
                                m_strExportStatisticsFileName = strBuffer;
                            }

                            // Only "\Mail\" preceded by a separator matches, so
                            // "Profile\Mail\Work\Sent" becomes "Profile\Inbox\Work\Sent", while a
                            // leading "Mail\" is left as it is.
                            strRelativePath = strRelativePath.Replace(@"\Mail\", @"\Inbox\");

                            // Each segment before a separator is looked up with GetSubFolder,
                            // added if absent, and then becomes the new destination. With
                            // "Profile\Inbox\Work\Sent" the result is Profile, then Inbox, then
                            // Work, nested in turn.
                            while (iIndex != -1)
                            {
                                iIndex = strRelativePath.IndexOf('\\');

                                if (iIndex != -1)
                                {
                                    string strBuffer = strRelativePath.Substring(0, iIndex);
                                    FolderInfo objBufferFolder = objDestinationFolder.GetSubFolder(strBuffer);
                                    if (objBufferFolder == null)
                                        objDestinationFolder = objDestinationFolder.AddSubFolder(strBuffer);
                                    else
                                        objDestinationFolder = objBufferFolder;

                                    strRelativePath = strRelativePath.Remove(0, iIndex + 1);
                                }
                                else
                                {
                                    // For a Maildir source the final segment is not added, so the
                                    // destination stays at its parent. For mbox, the final
                                    // segment, which is the file name, is always added as a new
                                    // subfolder without any existence check.
                                    if (blMbox == false)
                                        break;

                                    objDestinationFolder = objDestinationFolder.AddSubFolder(strRelativePath);

                                    break;
                                }
                            }
                        }

                        //Get each message and import it to the proper folder.
                        if (blMbox == false)
                            ReadMaildirFolderStructure(iLoop, 0, objDestinationFolder, "", srcMboxFiles[iLoop].ToString(), "");
                        else
                        {
                            using FileStream fsSource = new FileStream(srcMboxFiles[iLoop].ToString(), FileMode.Open, FileAccess.Read);
                            // A new stream and reader are opened because the probe's were
                            // disposed. The reader is disposed after ReadFolderStructure returns,
                            // and the stream is closed when the block exits.
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxStorageReader = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsSource, false);
                            ReadFolderStructure(0, mboxStorageReader, objDestinationFolder, "", srcMboxFiles[iLoop].ToString(), "");

                            mboxStorageReader.Dispose();
                        }
                    }
                    catch
                    { 
                        iFailedItems++;
                    }

                    // A failure in one file is counted for the summary, and the loop moves on to
                    // the next file.
                    iLoop++;
                }

                // The PST is released before the summary is shown and before other programs are
                // asked to open it.
                pstNew.Dispose();

                string strBuffer2;

                if (blStopConvert)
                    strBuffer2 = "The PST Conversion was Cancelled\n\n";
                else
                    strBuffer2 = "The PST Conversion is Complete.\n\n";

                strBuffer2 += "Output file is: " + txtTargetPath.Text.Trim() + FailureNote();

                string strFolderPath = string.Empty;
                // The folder is everything up to and including the last separator, so
                // "C:\Out\box.pst" gives "C:\Out\". Without a separator it stays empty,
                // Directory.Exists returns false, and no folder window opens.
                int lastPos = txtTargetPath.Text.LastIndexOf('\\');
                if (lastPos != -1)
                {//directory without the file name
                    strFolderPath = txtTargetPath.Text.Substring(0);
                    strFolderPath = strFolderPath.Remove(lastPos + 1);
                }

                gotoDefaultStatus();

                TopMostMessageBox.Show(strBuffer2, strMessageBoxCaption);

                // In demo mode a second message follows the summary.
                if (blDemo == true)
                {
                    strBuffer2 = "Please purchase the software for use without these limitations.\n\n";
                    strBuffer2 += "This trial version lets you recover emails from just the last 5 folders.\n\n";
                    strBuffer2 += "http://shop.example/sales/buy_now.html\n\n";
                    strBuffer2 += "If you feel that this purchase is not for you, please uninstall.\n\n";
                    TopMostMessageBox.Show(strBuffer2, strMessageBoxCaption);
                }

                if (Directory.Exists(strFolderPath))
                {
                    Process.Start("explorer.exe", strFolderPath);
                }

                try
                {
                    // Any error while opening the PST is ignored, so a finished conversion never
                    // ends in the error path.
                    Process.Start(getOutlookPath(txtTargetPath.Text.Trim()));
                }
                catch
                { 
                }
            }
            catch (Exception ex)
            {
                // The form is reset after the error message, as it is on success, so the controls
                // return to their default state either way.
                MessageBox.Show(ex.Message);

                gotoDefaultStatus();
            }
        }

        #endregion
    }
}
