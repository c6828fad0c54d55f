/*
 * Walks the paths in srcMboxFiles and converts each entry through ReadFolderStructure or
 * ReadMaildirFolderStructure, passing a code that depends on the method: 7, 8, 4 or 3. Before it
 * is converted, each entry is probed by reading one message with Aspose.Email's
 * MboxrdStorageReader, and the result picks the reader. ConvertToDoc, ConvertToDocx and
 * ConvertToHtml first rebuild the entry's folder path under the target root, while
 * ConvertToSingleMbox gives every entry the target root itself. Entries that throw are counted in
 * iFailedItems, and blStopConvert is checked once per entry. Each method ends with a summary box,
 * a call to destroyWord, and attempts to open the target folder and the status log.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using Aspose.Email;
using Aspose.Email.Mail;
using System.Diagnostics;

namespace QuadeRio
{
    public partial class frmMainControl
    {
        /// <summary>
        /// Converts every entry of srcMboxFiles, rebuilding the source folder tree under the
        /// destination root held in txtTargetPath.Text. Each entry is probed
        /// first: one that yields a first message is read as an mbox store, otherwise it goes to
        /// ReadMaildirFolderStructure. Both branches pass the same code (7), so a change to it must
        /// be made in both.
        /// </summary>
        private void ConvertToDoc()
        {
            // This outer try catches anything that escapes the per-entry handling, for example a
            // null srcMboxFiles or strSourceDirectory. It shows only the exception message, so no
            // summary box, folder opening or log opening follows.
            try
            {
                // Creating UseOffice and setting its serial are wrapped so that a failure is
                // swallowed. If the constructor throws, the field keeps its earlier value, and
                // InitWord below runs against that value.
                try
                {
                    useOffice = new SautinSoft.UseOffice();
                    // specify your serial number here
                    useOffice.Serial = "YOUR-SERIAL-NUMBER";
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {
                }
                // Init Word objects
                int iError;

                try
                {
                    // Only return code 4 is acted on. Any other value, or an exception (also
                    // swallowed), lets the conversion continue.
                    iError = useOffice.InitWord();
                    // On code 4 the method returns before the loop. No entry is converted,
                    // iFailedItems is untouched, and neither CloseWord nor destroyWord runs on
                    // this path.
                    if (iError == 4)
                    {
                        string strMessage = ".#2j,-<&w:|sp{&quE\x04G\x00p~{Uin`h";
                        TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                        return;
                    }
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {
                }

                // This is the length of the source root, used to cut each entry down to its path
                // relative to that root. Example: "C:\Mail\Export" has length 14, so the entry
                // "C:\Mail\Export\Work\Inbox" is cut at index 15, giving "Work\Inbox" without the
                // separating backslash.
                int nDestPathLength = strSourceDirectory.Length;

                // Entries are handled in list order. For entries sent to the maildir reader, the
                // index i itself is passed to ReadMaildirFolderStructure.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // Exceptions from one entry land in the catch at the end of this block, which
                    // adds one to iFailedItems and moves to the next entry. This covers the
                    // relative-path cut, directory creation in the tree loop, the full open and
                    // either reader.
                    try
                    {
                        bool bFileExists = true;
                        // The probe reads only the first message. Only an entry that opens and
                        // yields no message sets bFileExists to false. An entry that cannot be
                        // opened keeps it true, so the full open below raises and the per-file
                        // catch skips and counts that entry.
                        try
                        {
                            using System.IO.FileStream fs = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            // The probe asks its reader for the first message only. A null result
                            // marks the entry as not holding an mbox message.
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mbox = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fs, false);
                            MailMessage mm = mbox.ReadNextMessage();
                            if (mm == null)
                            {
                                bFileExists = false;
                            }
                            // The reader is disposed here, and the stream by its using declaration
                            // when the probe block ends. The file is therefore released before the
                            // full read opens it again.
                            mbox.Dispose();
                        }
#pragma warning disable 0168
                        catch (System.Exception e)
#pragma warning restore 0168
                        {
                        }

                        // The stop flag is read after the probe and before any folder is created,
                        // so a stop takes effect between entries. break leaves the loop, but
                        // CloseWord and the completion messages below still run, with the stopped
                        // variant of the first message.
                        if (blStopConvert == true)
                        {
                            break;
                        }

                        String strSrcFileName;
                        strSrcFileName = string.Empty;
                        // The file name is the text after the last backslash. A path with no
                        // backslash leaves the name empty and skips the update of
                        // m_strExportStatisticsFileName, so the previous entry's name stays there.
                        int nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcFileName = (srcMboxFiles[i]).ToString().Substring(nPos + 1);
                            //limit text for message box label 
                            string shortName = strSrcFileName;
                            // Names over 40 characters keep only their last 40, prefixed by a
                            // fixed literal. Example: a 55-character name loses its first 15
                            // characters.
                            if (shortName.Length > 40)
                            {
                                shortName = shortName.Remove(0, shortName.Length - 40);
                                shortName = "`\x07%..\x03D;xz\'}y\x00q\t\n\x0c" + shortName;
                            }
                            // The shortened name is published to m_strExportStatisticsFileName
                            // before the entry is processed.
                            m_strExportStatisticsFileName = shortName;

                            nPos = strSrcFileName.LastIndexOf('.');
                            if (nPos != -1)
                                strSrcFileName = strSrcFileName.Substring(0, nPos);
                        }

                        String strDestPath;
                        String strSrcMboxFolderName;
                        strDestPath = string.Empty;
                        strSrcMboxFolderName = string.Empty;
                        // The destination base is the target root plus the last folder name of
                        // strSourceDirectory. Example: target "D:\Out" and source "C:\Mail\Export"
                        // give "D:\Out\Export". If the source root has no backslash, the target
                        // root is used directly.
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcMboxFolderName = strSourceDirectory.Substring(nPos + 1);
                            // The last four characters of the folder name are compared with a
                            // fixed literal. On a match, Replace removes every occurrence of that
                            // literal in the name, not only the trailing one.
                            if (strSrcMboxFolderName.Length > 4)
                            {
                                String strSubExt;
                                strSubExt = strSrcMboxFolderName.Substring(strSrcMboxFolderName.Length - 4, 4);
                                if (strSubExt == "g\x12owx34\x05")
                                    strSrcMboxFolderName = strSrcMboxFolderName.Replace("g\x12owx34\x05", "");
                            }

                            strDestPath = strSrcMboxFolderName;

                            // Creating the base folder has its own try, so a failure here is
                            // swallowed. The child folder creation in the tree loop below, which
                            // also creates missing parents, is not caught locally and fails the
                            // whole entry.
                            try
                            {
                                // The target text is used exactly as typed here, while the
                                // completion message uses a trimmed copy.
                                strDestPath = txtTargetPath.Text + '\\' + strDestPath;
                                if (System.IO.Directory.Exists(strDestPath) == false)
                                {
                                    System.IO.Directory.CreateDirectory(strDestPath);
                                }
                            }
#pragma warning disable 0168
                            catch (System.Exception e)
#pragma warning restore 0168
                            {
                            }
                        }
                        else
                        {
                            strDestPath = txtTargetPath.Text;
                        }

                        String strSrcMboxChildDirectoryRelativeName;
                        // This assumes each entry starts with strSourceDirectory followed by one
                        // separator. An entry shorter than that makes Substring throw, and the
                        // entry is counted as failed. A longer entry from another root is still
                        // cut at the same offset.
                        strSrcMboxChildDirectoryRelativeName = (srcMboxFiles[i]).ToString().Substring(nDestPathLength + 1);
                        // The same four-character tail check as for the folder name, now on the
                        // relative path. On a match, Replace drops the literal from every segment,
                        // folders included.
                        if (strSrcMboxChildDirectoryRelativeName.Length > 4)
                        {
                            String strSubExt;
                            strSubExt = strSrcMboxChildDirectoryRelativeName.Substring(strSrcMboxChildDirectoryRelativeName.Length - 4, 4);
                            if (strSubExt == "g\x12owx34\x05")
                                strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("g\x12owx34\x05", "");
                        }
                        // The tree loop runs only if the source root contains a backslash or,
                        // failing that, the entry path does. nPos is just a gate here; the loop
                        // overwrites it on its first pass.
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos == -1)
                            nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        // One fixed substring is replaced by another throughout the relative path
                        // before it is split, so the created folder names carry the replacement.
                        strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("nk<;62\x03", "%+v\'u{5&:/a");
                        if (nPos != -1)
                        {
                            // Each pass peels one backslash-separated segment from the front of
                            // the relative path, appends it to strDestPath and creates that folder
                            // if missing. Example: base "D:\Out\Export" and relative
                            // "Work\2020\Inbox" give "D:\Out\Export\Work", then
                            // "D:\Out\Export\Work\2020". The last segment "Inbox" is handled in
                            // the else branch.
                            while (nPos != -1)
                            {
                                nPos = strSrcMboxChildDirectoryRelativeName.IndexOf('\\');
                                if (nPos != -1)
                                {
                                    String strChildDir;
                                    strChildDir = strSrcMboxChildDirectoryRelativeName.Substring(0, nPos);
                                    // Both branches append the same segment; the Exists test only
                                    // decides whether CreateDirectory is called.
                                    if (System.IO.Directory.Exists(strDestPath + "\\" + strChildDir) == false)
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;
                                        System.IO.Directory.CreateDirectory(strDestPath);

                                    }
                                    else
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;

                                    }
                                    // Removing the segment together with its backslash lets the
                                    // next IndexOf find the following separator.
                                    strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Remove(0, nPos + 1);
                                }
                                else
                                {
                                    // check whether this directory already exists?
                                    String strFNameOnly;
                                    strFNameOnly = strSrcMboxChildDirectoryRelativeName;
                                    // For an mbox entry the last segment also becomes a folder, so
                                    // the output path in the example is "...\Work\2020\Inbox". For
                                    // a maildir entry the loop stops without it, and strDestPath
                                    // stays at the parent "...\Work\2020".
                                    if (bFileExists == true)
                                    {
                                        if (System.IO.Directory.Exists(strDestPath + "\\" + strFNameOnly) == false)
                                        {
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            System.IO.Directory.CreateDirectory(strDestPath);
                                            break;
                                        }
                                        else
                                        {
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // Entries whose probe found no first message go to the maildir reader with
                        // their list index and full source path. continue skips the full mbox
                        // read, so the full reader never opens such an entry.
                        if (bFileExists == false)
                        {
                            ReadMaildirFolderStructure(i, 7, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                            continue;
                        }

                        using System.IO.FileStream fsMbox = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxrd;
                        mboxrd = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsMbox, false);
                        // The full read opens the file again from the start. The folder computed
                        // above is the output path, the entry path is the source, and the
                        // remaining arguments are null and an empty string, the same as in the
                        // maildir call.
                        ReadFolderStructure(7, mboxrd, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                        // The reader is disposed when ReadFolderStructure returns; the stream is closed on any exit.
                        mboxrd.Dispose();
                    }
#pragma warning disable 0168
                    catch (System.Exception mye)
#pragma warning restore 0168
                    {
                        // The exception is discarded; only the count records that this entry
                        // failed.
                        iFailedItems++;
                    }
                }
                // CloseWord runs after the loop whether it finished or was stopped. Its failures
                // are ignored so that the completion messages still appear.
                try
                {
                    useOffice.CloseWord();
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {

                }
                String strMessageComplete;
                // The first literal is used when blStopConvert is set, the second otherwise. The
                // third literal, the trimmed target path and the text of FailureNote() are then
                // appended in that order.
                if (blStopConvert == true)
                    strMessageComplete = "f\nax4\"i=yy|x2 ,~:u-b:<t/+:\x14#'.-664233)6e*$9<10`;9=>1\n5\r\x0b\":&&\"k\vx}ytp y\x0d\x05{~{\x04{ }\x00\'`&!8hq`i\x7f{%t}h}tv`tTo`oB~beb{up{uWh";
                else
                    strMessageComplete = "`u|9u0X woy{v=d&l|p;(m}w3/!a}b a9>5l)j$*\"<`d|3rrs6&wsn:rpp)t";
                strMessageComplete = strMessageComplete + "f\x0c\"c2)~'-i!{\"q `!*)f'x(mb*:9d/jc(n{+p8/#\"`e<ucyz~.,{~f{}z=|,\x03%js|qdsv+3x{q{x2}z>x{~j{**d\'c fhuiu&\'`7)i?y";
                strMessageComplete = strMessageComplete + txtTargetPath.Text.Trim() + FailureNote();
                // The untrimmed target text is kept for opening the folder, while the message
                // shows the trimmed form.
                string tmpDir = txtTargetPath.Text;
                // destroyWord is called before the summary box, so the box appears only after it
                // returns.
                destroyWord();
                TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                // Demo builds show one more box after the summary.
                if (blDemo == true)
                {
                    strMessageComplete = ".i_pb{unz)~o*4(w.u~$z0@\x03\x06\x00\x07\"!$$)nw*sq<7w~,9};, 3?&:8;:b{&xn8<=";
                    TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                }
                // The process named by the literal is started with the target folder as its
                // argument, but only when that folder exists.
                if (System.IO.Directory.Exists(tmpDir))
                    System.Diagnostics.Process.Start("!u~p`uqU\x02%<.5", tmpDir);
                // The status log path comes from the trimmed target path. A failure to start it,
                // for example because no log file exists, is ignored.
                try
                {
                    Process.Start(GetStatusLogFilePath(txtTargetPath.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (System.Exception mye)
            {
                // Only the exception text is shown, without the caption used elsewhere.
                System.Windows.Forms.MessageBox.Show(mye.Message);
            }
        }
        /// <summary>
        /// Same flow as ConvertToDoc, with code 8 passed to both readers. The tree rebuilding
        /// and the probe rules are identical, so keep the two in step.
        /// </summary>
        private void ConvertToDocx()
        {
            try
            {
                try
                {
                    useOffice = new SautinSoft.UseOffice();
                    // specify your serial number here
                    useOffice.Serial = "YOUR-SERIAL-NUMBER";
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {
                }
                // Init Word objects
                int iError;

                try
                {
                    // If InitWord returns 4, the method exits before touching srcMboxFiles.
                    // m_strExportStatisticsFileName and iFailedItems then keep their values from
                    // any earlier run.
                    iError = useOffice.InitWord();
                    if (iError == 4)
                    {
                        string strMessage = ".#2j,-<&w:|sp{&quE\x04G\x00p~{Uin`h";
                        TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                        return;
                    }
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {
                }

                // Example: source "C:\A" has length 4, so the entry "C:\A\B\C\box" is cut at index
                // 5, giving "B\C\box".
                int nDestPathLength = strSourceDirectory.Length;

                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // The default is true, so a probe that throws still sends the entry down
                        // the mbox path below.
                        bool bFileExists = true;
                        try
                        {
                            using System.IO.FileStream fs = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mbox = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fs, false);
                            MailMessage mm = mbox.ReadNextMessage();
                            if (mm == null)
                            {
                                bFileExists = false;
                            }
                            mbox.Dispose();
                        }
#pragma warning disable 0168
                        catch (System.Exception e)
#pragma warning restore 0168
                        {
                        }

                        // After a stop, later entries are left neither converted nor counted. Only
                        // entries that threw add to iFailedItems.
                        if (blStopConvert == true)
                        {
                            break;
                        }

                        String strSrcFileName;
                        strSrcFileName = string.Empty;
                        int nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcFileName = (srcMboxFiles[i]).ToString().Substring(nPos + 1);
                            //limit text for message box label 
                            string shortName = strSrcFileName;
                            // Names of 40 characters or fewer are published unchanged, with no
                            // prefix.
                            if (shortName.Length > 40)
                            {
                                shortName = shortName.Remove(0, shortName.Length - 40);
                                shortName = "`\x07%..\x03D;xz\'}y\x00q\t\n\x0c" + shortName;
                            }
                            m_strExportStatisticsFileName = shortName;

                            nPos = strSrcFileName.LastIndexOf('.');
                            if (nPos != -1)
                                strSrcFileName = strSrcFileName.Substring(0, nPos);
                        }

                        String strDestPath;
                        String strSrcMboxFolderName;
                        strDestPath = string.Empty;
                        strSrcMboxFolderName = string.Empty;
                        // The base folder is worked out again for every entry, although it depends
                        // only on strSourceDirectory and the target text.
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcMboxFolderName = strSourceDirectory.Substring(nPos + 1);
                            if (strSrcMboxFolderName.Length > 4)
                            {
                                String strSubExt;
                                strSubExt = strSrcMboxFolderName.Substring(strSrcMboxFolderName.Length - 4, 4);
                                if (strSubExt == "g\x12owx34\x05")
                                    strSrcMboxFolderName = strSrcMboxFolderName.Replace("g\x12owx34\x05", "");
                            }

                            strDestPath = strSrcMboxFolderName;

                            try
                            {
                                strDestPath = txtTargetPath.Text + '\\' + strDestPath;
                                if (System.IO.Directory.Exists(strDestPath) == false)
                                {
                                    System.IO.Directory.CreateDirectory(strDestPath);
                                }
                            }
#pragma warning disable 0168
                            catch (System.Exception e)
#pragma warning restore 0168
                            {
                            }
                        }
                        else
                        {
                            strDestPath = txtTargetPath.Text;
                        }

                        String strSrcMboxChildDirectoryRelativeName;
                        // For an entry directly under the source root, such as "C:\A\box", the
                        // relative path is just "box".
                        strSrcMboxChildDirectoryRelativeName = (srcMboxFiles[i]).ToString().Substring(nDestPathLength + 1);
                        if (strSrcMboxChildDirectoryRelativeName.Length > 4)
                        {
                            String strSubExt;
                            strSubExt = strSrcMboxChildDirectoryRelativeName.Substring(strSrcMboxChildDirectoryRelativeName.Length - 4, 4);
                            if (strSubExt == "g\x12owx34\x05")
                                strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("g\x12owx34\x05", "");
                        }
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos == -1)
                            nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("nk<;62\x03", "%+v\'u{5&:/a");
                        if (nPos != -1)
                        {
                            // A relative path with no backslash, such as "box", goes straight to
                            // the else branch on the first pass. The result is the base folder
                            // plus "box" for an mbox entry, and the base folder alone for a
                            // maildir entry.
                            while (nPos != -1)
                            {
                                nPos = strSrcMboxChildDirectoryRelativeName.IndexOf('\\');
                                if (nPos != -1)
                                {
                                    String strChildDir;
                                    strChildDir = strSrcMboxChildDirectoryRelativeName.Substring(0, nPos);
                                    if (System.IO.Directory.Exists(strDestPath + "\\" + strChildDir) == false)
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;
                                        System.IO.Directory.CreateDirectory(strDestPath);
                                    }
                                    else
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;
                                    }
                                    strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Remove(0, nPos + 1);
                                }
                                else
                                {
                                    // check whether this directory already exists?
                                    String strFNameOnly;
                                    strFNameOnly = strSrcMboxChildDirectoryRelativeName;
                                    if (bFileExists == true)
                                    {
                                        if (System.IO.Directory.Exists(strDestPath + "\\" + strFNameOnly) == false)
                                        {
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            System.IO.Directory.CreateDirectory(strDestPath);
                                            break;
                                        }
                                        else
                                        {
                                            // An existing folder is reused, so converting the same
                                            // source again writes into the same tree.
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                            }
                        }

                        // A maildir entry reaches this point with strDestPath at the parent of its
                        // last segment. That parent is what ReadMaildirFolderStructure receives.
                        if (bFileExists == false)
                        {
                            ReadMaildirFolderStructure(i, 8, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                            continue;
                        }

                        using System.IO.FileStream fsMbox = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxrd;
                        mboxrd = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsMbox, false);
                        // Code 8 goes to both reader calls in this method; the rest of the call
                        // matches ConvertToDoc.
                        ReadFolderStructure(8, mboxrd, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                        mboxrd.Dispose();
                    }
#pragma warning disable 0168
                    catch (System.Exception mye)
#pragma warning restore 0168
                    {
                        // Failures of single entries never stop the loop; only blStopConvert does.
                        iFailedItems++;
                    }
                }
                try
                {
                    useOffice.CloseWord();
                }
#pragma warning disable 0168
                catch (System.Exception exc)
#pragma warning restore 0168
                {

                }
                String strMessageComplete;
                // By this point a stop may have happened part-way, and the choice of first literal
                // is the only place the stop shows in the message.
                if (blStopConvert == true)
                    strMessageComplete = "f\nax4\"i=yy|x2 ,~:u-b:<t/+:\x14#'.-664233)6e*$9<10`;9=>1\n5\r\x0b\":&&\"k\vx}ytp y\x0d\x05{~{\x04{ }\x00\'`&!8hq`i\x7f{%t}h}tv`tTo`oB~beb{up{uWh";
                else
                    strMessageComplete = "`u|9u0X woy{v=d&l|p;(m}w3/!a}b a9>5l)j$*\"<`d|3rrs6&wsn:rpp)t";
                strMessageComplete = strMessageComplete + "f\x0c\"c2)~'-i!{\"q `!*)f'x(mb*:9d/jc(n{+p8/#\"`e<ucyz~.,{~f{}z=|,\x03%js|qdsv+3x{q{x2}z>x{~j{**d\'c fhuiu&\'`7)i?y";
                strMessageComplete = strMessageComplete + txtTargetPath.Text.Trim() + FailureNote();
                string tmpDir = txtTargetPath.Text;
                destroyWord();
                TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                if (blDemo == true)
                {
                    strMessageComplete = ".i_pb{unz)~o*4(w.u~$z0@\x03\x06\x00\x07\"!$$)nw*sq<7w~,9};, 3?&:8;:b{&xn8<=";
                    TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                }
                // The folder opened here is the target root itself, not the per-entry subfolder
                // built in the loop.
                if (System.IO.Directory.Exists(tmpDir))
                {
                    System.Diagnostics.Process.Start("!u~p`uqU\x02%<.5", tmpDir);
                }
                try
                {
                    // This is attempted even when the message boxes above reported a stop.
                    Process.Start(GetStatusLogFilePath(txtTargetPath.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (System.Exception mye)
            {
                System.Windows.Forms.MessageBox.Show(mye.Message);
            }
        }
        /// <summary>
        /// Uses the same probe, stop check and name publishing as the other conversions, but with
        /// no Word setup and no folder tree. Every entry, mbox or maildir, gets the target root as
        /// its output path and code 4. After the loop, the emlWriter field is disposed if set, and
        /// then the summary is built.
        /// </summary>
        private void ConvertToSingleMbox()
        {
            try
            {
                int nDestPathLength = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // An entry the probe cannot open keeps this true and fails later at the
                        // full open, where it is counted.
                        bool bFileExists = true;
                        try
                        {
                            using System.IO.FileStream fs = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mbox = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fs, false);
                            MailMessage mm = mbox.ReadNextMessage();
                            if (mm == null)
                            {
                                bFileExists = false;
                            }
                            mbox.Dispose();
                        }
#pragma warning disable 0168
                        catch (System.Exception e)
#pragma warning restore 0168
                        {
                        }

                        // A stop here leaves emlWriter still open until the disposal after the
                        // loop, which runs because break only exits the loop.
                        if (blStopConvert == true)
                        {
                            break;

                        }

                        String strSrcFileName;
                        strSrcFileName = string.Empty;
                        int nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcFileName = (srcMboxFiles[i]).ToString().Substring(nPos + 1);
                            //limit text for message box label 
                            string shortName = strSrcFileName;
                            // Example: a 41-character name loses its first character and gains the
                            // prefix literal.
                            if (shortName.Length > 40)
                            {
                                shortName = shortName.Remove(0, shortName.Length - 40);
                                shortName = "`\x07%..\x03D;xz\'}y\x00q\t\n\x0c" + shortName;
                            }
                            m_strExportStatisticsFileName = shortName;

                            nPos = strSrcFileName.LastIndexOf('.');
                            if (nPos != -1)
                                strSrcFileName = strSrcFileName.Substring(0, nPos);
                        }

                        String strDestPath;

                        // Every entry shares this one output path, so output from all entries goes
                        // under the same folder, with no subfolders created here.
                        strDestPath = txtTargetPath.Text;

                        if (bFileExists == false)
                        {
                            // Maildir entries get code 4 and the shared target root, just like
                            // mbox entries below.
                            ReadMaildirFolderStructure(i, 4, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                            continue;
                        }

                        using System.IO.FileStream fsMbox = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxrd;
                        mboxrd = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsMbox, false);
                        // The stream is opened again from the start for the full read.
                        ReadFolderStructure(4, mboxrd, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                        mboxrd.Dispose();
                    }
#pragma warning disable 0168
                    catch (System.Exception mye)
#pragma warning restore 0168
                    {
                        // The count grows once per failed entry, however many messages inside it
                        // were affected.
                        iFailedItems++;
                    }
                }
                // emlWriter is a field and is not created in this method. It is disposed once,
                // after all entries, and only if it is not null. An exception that reaches the
                // outer catch skips this disposal.
                if (emlWriter != null)
                    emlWriter.Dispose();
                String strMessageComplete;
                if (blStopConvert == true)
                    strMessageComplete = "f\nax4\"i=yy|x2 ,~:u-b:<t/+:\x14#'.-664233)6e*$9<10`;9=>1\n5\r\x0b\":&&\"k\vx}ytp y\x0d\x05{~{\x04{ }\x00\'`&!8hq`i\x7f{%t}h}tv`tTo`oB~beb{up{uWh";
                else
                    strMessageComplete = "`u|9u0X woy{v=d&l|p;(m}w3/!a}b a9>5l)j$*\"<`d|3rrs6&wsn:rpp)t";
                strMessageComplete = strMessageComplete + "f\x0c\"c2)~'-i!{\"q `!*)f'x(mb*:9d/jc(n{+p8/#\"`e<ucyz~.,{~f{}z=|,\x03%js|qdsv+3x{q{x2}z>x{~j{**d\'c fhuiu&\'`7)i?y";
                strMessageComplete = strMessageComplete + txtTargetPath.Text.Trim() + FailureNote();
                string tmpDir = txtTargetPath.Text;
                // destroyWord is called here even though this method never called InitWord.
                destroyWord();
                TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                if (blDemo == true)
                {
                    strMessageComplete = ".i_pb{unz)~o*4(w.u~$z0@\x03\x06\x00\x07\"!$$)nw*sq<7w~,9};, 3?&:8;:b{&xn8<=";
                    TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                }
                // The target folder is opened only if it exists by the end, for example after a
                // run in which every entry failed before writing.
                if (System.IO.Directory.Exists(tmpDir))
                {
                    System.Diagnostics.Process.Start("!u~p`uqU\x02%<.5", tmpDir);
                }
                try
                {
                    // A failure to open the status log is ignored, and the method ends normally.
                    Process.Start(GetStatusLogFilePath(txtTargetPath.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (System.Exception exc)
            {
                // Errors outside the per-entry catch, such as a null srcMboxFiles, end the run
                // with only this message.
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Same tree rebuilding as ConvertToDoc, with code 3 passed to both readers and no
        /// Word initialisation or CloseWord.
        /// </summary>
        private void ConvertToHtml()
        {
            try
            {
                // This offset has the same meaning as in ConvertToDoc; an entry not under
                // strSourceDirectory is cut at the wrong place or makes Substring throw.
                int nDestPathLength = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // Only a successful open that yields no first message flips this to false
                        // and sends the entry to the maildir reader.
                        bool bFileExists = true;
                        try
                        {
                            using System.IO.FileStream fs = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            Aspose.Email.Formats.Mbox.MboxrdStorageReader mbox = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fs, false);
                            MailMessage mm = mbox.ReadNextMessage();
                            if (mm == null)
                            {
                                bFileExists = false;
                            }
                            mbox.Dispose();
                        }
#pragma warning disable 0168
                        catch (System.Exception e)
#pragma warning restore 0168
                        {
                        }

                        // The flag is checked once per entry, before its folders are created. A
                        // stop during a long ReadFolderStructure call therefore shows only when
                        // the next entry begins.
                        if (blStopConvert == true)
                        {
                            break;
                        }

                        String strSrcFileName;
                        strSrcFileName = string.Empty;
                        int nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcFileName = (srcMboxFiles[i]).ToString().Substring(nPos + 1);
                            //limit text for message box label 
                            string shortName = strSrcFileName;
                            // Only the file-name part is measured; folder names in the path never
                            // count toward the 40 characters.
                            if (shortName.Length > 40)
                            {
                                shortName = shortName.Remove(0, shortName.Length - 40);
                                shortName = "`\x07%..\x03D;xz\'}y\x00q\t\n\x0c" + shortName;
                            }
                            m_strExportStatisticsFileName = shortName;

                            nPos = strSrcFileName.LastIndexOf('.');
                            if (nPos != -1)
                                strSrcFileName = strSrcFileName.Substring(0, nPos);
                        }

                        String strDestPath;
                        String strSrcMboxFolderName;
                        strDestPath = string.Empty;
                        strSrcMboxFolderName = string.Empty;
                        // With no backslash in strSourceDirectory, output starts at the target
                        // root with no extra base folder.
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos != -1)
                        {
                            strSrcMboxFolderName = strSourceDirectory.Substring(nPos + 1);
                            if (strSrcMboxFolderName.Length > 4)
                            {
                                String strSubExt;
                                strSubExt = strSrcMboxFolderName.Substring(strSrcMboxFolderName.Length - 4, 4);
                                if (strSubExt == "g\x12owx34\x05")
                                    strSrcMboxFolderName = strSrcMboxFolderName.Replace("g\x12owx34\x05", "");
                            }

                            strDestPath = strSrcMboxFolderName;

                            // If CreateDirectory throws here, strDestPath has already been
                            // extended, so the tree loop builds under the intended base path
                            // anyway.
                            try
                            {
                                strDestPath = txtTargetPath.Text + '\\' + strDestPath;
                                if (System.IO.Directory.Exists(strDestPath) == false)
                                {
                                    System.IO.Directory.CreateDirectory(strDestPath);
                                }
                            }
#pragma warning disable 0168
                            catch (System.Exception e)
#pragma warning restore 0168
                            {
                            }
                        }
                        else
                        {
                            strDestPath = txtTargetPath.Text;
                        }

                        String strSrcMboxChildDirectoryRelativeName;
                        // The relative path still includes the entry's own name as its last
                        // segment; the tree loop below decides whether that name becomes a folder.
                        strSrcMboxChildDirectoryRelativeName = (srcMboxFiles[i]).ToString().Substring(nDestPathLength + 1);
                        if (strSrcMboxChildDirectoryRelativeName.Length > 4)
                        {
                            String strSubExt;
                            strSubExt = strSrcMboxChildDirectoryRelativeName.Substring(strSrcMboxChildDirectoryRelativeName.Length - 4, 4);
                            if (strSubExt == "g\x12owx34\x05")
                                strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("g\x12owx34\x05", "");
                        }
                        nPos = strSourceDirectory.LastIndexOf('\\');
                        if (nPos == -1)
                            nPos = (srcMboxFiles[i]).ToString().LastIndexOf('\\');
                        // The replacement runs after the tail check, so a tail created by the
                        // replacement is not checked.
                        strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Replace("nk<;62\x03", "%+v\'u{5&:/a");
                        if (nPos != -1)
                        {
                            while (nPos != -1)
                            {
                                // When the remaining text has no backslash, nPos becomes -1 and
                                // the else branch always breaks, so the loop ends on the last
                                // segment.
                                nPos = strSrcMboxChildDirectoryRelativeName.IndexOf('\\');
                                if (nPos != -1)
                                {
                                    String strChildDir;
                                    strChildDir = strSrcMboxChildDirectoryRelativeName.Substring(0, nPos);
                                    if (System.IO.Directory.Exists(strDestPath + "\\" + strChildDir) == false)
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;
                                        System.IO.Directory.CreateDirectory(strDestPath);
                                    }
                                    else
                                    {
                                        strDestPath = strDestPath + "\\" + strChildDir;
                                    }
                                    strSrcMboxChildDirectoryRelativeName = strSrcMboxChildDirectoryRelativeName.Remove(0, nPos + 1);
                                }
                                else
                                {
                                    // check whether this directory already exists?
                                    String strFNameOnly;
                                    strFNameOnly = strSrcMboxChildDirectoryRelativeName;
                                    // Only mbox entries get a folder for their own name; maildir
                                    // entries are handed the parent folder.
                                    if (bFileExists == true)
                                    {
                                        if (System.IO.Directory.Exists(strDestPath + "\\" + strFNameOnly) == false)
                                        {
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            System.IO.Directory.CreateDirectory(strDestPath);
                                            break;
                                        }
                                        else
                                        {
                                            strDestPath = strDestPath + "\\" + strFNameOnly;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                            }
                        }

                        // The decision uses only the probe result, not whether the tree loop ran.
                        if (bFileExists == false)
                        {
                            // Code 3 goes to the maildir reader here and to ReadFolderStructure
                            // below.
                            ReadMaildirFolderStructure(i, 3, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                            continue;
                        }

                        using System.IO.FileStream fsMbox = new System.IO.FileStream((srcMboxFiles[i]).ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        Aspose.Email.Formats.Mbox.MboxrdStorageReader mboxrd;
                        mboxrd = new Aspose.Email.Formats.Mbox.MboxrdStorageReader(fsMbox, false);
                        // The reader is created without an explicit using; its Dispose below is
                        // skipped if ReadFolderStructure throws, while the stream's using
                        // declaration still releases the file.
                        ReadFolderStructure(3, mboxrd, null, strDestPath, (srcMboxFiles[i]).ToString(), "");
                        mboxrd.Dispose();
                    }
#pragma warning disable 0168
                    catch (System.Exception mye)
#pragma warning restore 0168
                    {
                        // The per-entry catch keeps one bad file from ending the whole run.
                        iFailedItems++;
                    }
                }
                // The message is built from the same literals as in the Word-based conversions;
                // only the stop flag and FailureNote() vary it.
                String strMessageComplete;
                if (blStopConvert == true)
                    strMessageComplete = "f\nax4\"i=yy|x2 ,~:u-b:<t/+:\x14#'.-664233)6e*$9<10`;9=>1\n5\r\x0b\":&&\"k\vx}ytp y\x0d\x05{~{\x04{ }\x00\'`&!8hq`i\x7f{%t}h}tv`tTo`oB~beb{up{uWh";
                else
                    strMessageComplete = "`u|9u0X woy{v=d&l|p;(m}w3/!a}b a9>5l)j$*\"<`d|3rrs6&wsn:rpp)t";
                strMessageComplete = strMessageComplete + "f\x0c\"c2)~'-i!{\"q `!*)f'x(mb*:9d/jc(n{+p8/#\"`e<ucyz~.,{~f{}z=|,\x03%js|qdsv+3x{q{x2}z>x{~j{**d\'c fhuiu&\'`7)i?y";
                strMessageComplete = strMessageComplete + txtTargetPath.Text.Trim() + FailureNote();
                string tmpDir = txtTargetPath.Text;
                // destroyWord is called here even though this method never started Word.
                destroyWord();
                TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                if (blDemo == true)
                {
                    strMessageComplete = ".i_pb{unz)~o*4(w.u~$z0@\x03\x06\x00\x07\"!$$)nw*sq<7w~,9};, 3?&:8;:b{&xn8<=";
                    TopMostMessageBox.Show(strMessageComplete, strMessageBoxCaption);
                }
                // The folder is opened only if it exists, using the untrimmed target text.
                if (System.IO.Directory.Exists(tmpDir))
                    System.Diagnostics.Process.Start("!u~p`uqU\x02%<.5", tmpDir);
                try
                {
                    // The log path comes from the trimmed target text, so leading or trailing
                    // spaces typed in the box do not change it.
                    Process.Start(GetStatusLogFilePath(txtTargetPath.Text.Trim()));
                }
                catch
                {
                }
            }
#pragma warning disable 0168
            catch (System.Exception mye)
#pragma warning restore 0168
            {
                // Shows only the exception text, so the run ends without a summary or folder
                // opening.
                System.Windows.Forms.MessageBox.Show(mye.Message);
            }
        }
    }
}
