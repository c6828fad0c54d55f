using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Aspose.Email;
using Aspose.Email.Outlook.Pst;
using Aspose.Email.Formats.Mbox;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Printing;

using SautinSoft;

using System.IO;

using System.Xml.Linq;
using System.Xml.Serialization; 

using iTextSharp.text;
using iTextSharp.text.pdf;

using NReco.PdfGenerator;

using Domino;
using System.Runtime.InteropServices.ComTypes;

using System.Security;
using System.Security.Policy;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {

        /// <summary>
        /// Exports one message and returns nothing; results are files or store entries, and
        /// failures show only as increments of iFailedItems. num is passed to the progress call,
        /// used as the suffix when a subject-based name is taken, and used as the whole name when
        /// that name cannot be created. folderPath is the output directory for the file types.
        /// strTreePath is the source loaded when eml_msg is null and is also handed to
        /// GetEmailFileName. strCurrentFolder is read only by type 10, and folderInfo_Write only by
        /// type 0.
        /// </summary>
        public void ReadMaildirFolderStructure(int num, int iSavingType, FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder, MailMessage eml_msg = null)
        {
            // The outer try mainly guards the mbox setup below; an exception there is counted once
            // in iFailedItems, and the message is not processed further.
            try
            {
                // Type 4 appends to an mbox file named after the last segment of folderPath. For
                // folderPath C:\out\Inbox the file is C:\out\Inbox\Inbox.mbx. If folderPath has no
                // backslash, strindex stays empty and the file is just .mbx inside folderPath.
                if (iSavingType == 4)
                {
                    string strindex = string.Empty;
                    int result = folderPath.LastIndexOf(@"\");
                    if (result != -1)
                    {
                        strindex = folderPath.Substring(result + 1);
                    }

                    string mboxFile = folderPath + @"\" + strindex + @".mbx";
                    // A new writer is opened only when the .mbx file does not exist yet, which is
                    // the case for the first message of a folder. Later messages of the same
                    // folder find the file and keep writing through the emlWriter field, so the
                    // writer lives on across calls to this method.
                    if (!File.Exists(mboxFile))
                    {
                        // The writer of the previous folder is disposed before the field is
                        // replaced, which closes its file before the next one is opened.
                        if (emlWriter != null)
                        {
                            emlWriter.Dispose();
                            emlWriter = null;
                        }
                        emlWriter = new MboxrdStorageWriter(mboxFile, false);
                    }
                }

                // The inner try covers loading, conversion and every save branch. An exception
                // that a branch does not handle itself is counted once in iFailedItems by the
                // catch that closes this block.
                try
                {


                    // This runs with the message number before anything is loaded, so it also runs
                    // for a message that later fails.
                    ShowAnyMessageMainThread(num);


                    //Convert MailMessage to MapiMessage

                    if (eml_msg == null)
                        eml_msg = Aspose.Email.Mail.MailMessage.Load(strTreePath);
                    // The message, whether passed in or loaded from strTreePath, is turned into
                    // MAPI form. Type 0 stores this msg directly, while all other types work from
                    // mm below.
                    MapiMessage msg = MapiMessage.FromMailMessage(eml_msg);

                    // The interpreter is looked up by the MAPI message class, and Interpret turns
                    // the MAPI message back into a MailMessage. That object, mm, is what types 1
                    // to 10 save or convert.
                    MailMessageInterpretor mmInterpretor = MailMessageInterpretorFactory.Instance.GetIntepretor(msg.MessageClass);
                    MailMessage mm = mmInterpretor.Interpret(msg);

                    // Type 0 adds the MAPI message to the given personal storage folder and writes
                    // no file; folderPath is not used in this case.
                    if (iSavingType == 0)
                    {

                        folderInfo_Write.AddMessage(msg);

                    }
                    else
                    {

                        // The checks below are separate if statements on one value, so a single
                        // branch runs for 1, 2, 3, 4, 5, 6, 7, 8 or 10. Any other nonzero value
                        // still does the loading and conversion above, then saves nothing.
                        if (iSavingType == 1)
                        {
                            string strFileName = string.Empty;
                            string checkMSGFile = string.Empty;

                            // The base name comes from GetEmailFileName for mm, the number and the
                            // source path. The same naming steps are repeated in every file branch
                            // below.
                            strFileName = GetEmailFileName(mm, num, strTreePath);
                            checkMSGFile = folderPath + @"\" + strFileName + ".msg";
                            // If the name is already taken, the number is appended: with base name
                            // Report and num 12, an existing Report.msg leads to Report_12.msg.
                            if (File.Exists(checkMSGFile))
                            {
                                checkMSGFile = string.Empty;

                                checkMSGFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".msg";
                            }

                            // An empty file is created and closed to test whether the chosen path
                            // can be created at all. An exception, for instance from characters or
                            // a length the file system rejects, is swallowed and simply leaves no
                            // file behind.
                            try
                            {

                                File.Create(checkMSGFile).Close();

                            }
                            catch { }

                            // If the probe file exists, it is removed so Save starts on a fresh
                            // path. If it does not exist, the name is treated as unusable and the
                            // bare number is used instead, e.g. 12.msg in folderPath.
                            if (File.Exists(checkMSGFile))
                                File.Delete(checkMSGFile);
                            else
                                checkMSGFile = folderPath + @"\" + num.ToString() + ".msg";


                            // Written as a Unicode MSG file with the library's default MSG
                            // options.
                            mm.Save(checkMSGFile, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                        }

                        // Type 3 writes a single web page: MHTML when iOutputEMLType is 8,
                        // otherwise an HTML file with a header table placed above the message's
                        // own HTML rendering.
                        if (iSavingType == 3)
                        {

                            // For iOutputEMLType 8, mm is saved directly as MHTML. The file is
                            // named and probed like the MSG file above, with the .mhtml extension.
                            if (iOutputEMLType == 8)
                            {

                                string strFileName = string.Empty;
                                string checkMHTMLFile = string.Empty;

                                strFileName = GetEmailFileName(mm, num, strTreePath);
                                checkMHTMLFile = folderPath + @"\" + strFileName + ".mhtml";
                                if (File.Exists(checkMHTMLFile))
                                {
                                    checkMHTMLFile = string.Empty;

                                    checkMHTMLFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".mhtml";
                                }

                                try
                                {

                                    File.Create(checkMHTMLFile).Close();

                                }
                                catch { }

                                if (File.Exists(checkMHTMLFile))
                                    File.Delete(checkMHTMLFile);
                                else
                                    checkMHTMLFile = folderPath + @"\" + num.ToString() + ".mhtml";


                                // Saved with the library's default MHTML options; no header table
                                // is added in this case.
                                mm.Save(checkMHTMLFile, Aspose.Email.Mail.SaveOptions.DefaultMhtml);

                            }
                            else
                            {
                                //Convert Convert .Msg to .HTML file
                                string strConvert_MSG_HTML = folderPath + @"\" + num.ToString() + ".msg";

                                // The message is first saved as an MSG named only by the number,
                                // e.g. 12.msg in folderPath, and then loaded back. The reloaded
                                // copy, not mm, is what the HTML file and its header table come
                                // from. The temporary MSG is deleted once the HTML has been
                                // written.
                                mm.Save(strConvert_MSG_HTML, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                                // Everything after the temporary MSG is inside this try. A failure
                                // here is swallowed and is not counted in iFailedItems.
                                try
                                {

                                    //  Converting from .MSG to .HTML

                                    MailMessage mail = MailMessage.Load(strConvert_MSG_HTML);

                                    string strMSG_To_HTML = string.Empty;
                                    string checkHTMLFile = string.Empty;

                                    // The HTML file gets the same subject-based name, number
                                    // suffix and probe treatment as the MSG branch, with the .html
                                    // extension.
                                    strMSG_To_HTML = GetEmailFileName(mm, num, strTreePath);
                                    checkHTMLFile = folderPath + @"\" + strMSG_To_HTML + ".html";
                                    if (File.Exists(checkHTMLFile))
                                    {
                                        checkHTMLFile = string.Empty;
                                        checkHTMLFile = folderPath + @"\" + strMSG_To_HTML + "_" + num.ToString() + ".html";
                                    }

                                    try
                                    {

                                        File.Create(checkHTMLFile).Close();

                                    }
                                    catch { }

                                    if (File.Exists(checkHTMLFile))
                                        File.Delete(checkHTMLFile);
                                    else
                                        checkHTMLFile = folderPath + @"\" + num.ToString() + ".html";

                                    string strMSG_To_HTML_File = checkHTMLFile;

                                    // The library writes its default HTML rendering of the
                                    // reloaded message. This file is read back right after and
                                    // then overwritten with the wrapped page.
                                    mail.Save(strMSG_To_HTML_File, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                    //delete and remove .msg file
                                    if (File.Exists(strConvert_MSG_HTML))
                                        File.Delete(strConvert_MSG_HTML);

                                    ////read .html file
                                    Byte[] bytesForHTML = File.ReadAllBytes(strMSG_To_HTML_File);


                                    // The rendering was just read into bytesForHTML so that the
                                    // same file can be overwritten later. A MAPI form of the
                                    // reloaded message is taken here only to walk its attachments.
                                    MapiMessage message = MapiMessage.FromMailMessage(mail);

                                    string strAttach = string.Empty;
                                    string strBody = string.Empty;


                                    string strFrom = string.Empty;

                                    try
                                    {
                                        string strDate = mail.Date.ToString();
                                    }
                                    catch { }

                                    string strCC = string.Empty;

                                    try
                                    {
                                        if (mail.CC.Count > 0)
                                        {
                                            string strCC_Body = mail.CC.ToString();
                                        }
                                    }
                                    catch { }


                                    // Attachment names are collected into one string, each name
                                    // followed by a semicolon; two attachments give a.pdf;b.png;.
                                    // Each name falls back from LongFileName to DisplayName to
                                    // FileName, and an attachment with none of them is left out of
                                    // the list.
                                    foreach (MapiAttachment attach in message.Attachments)
                                    {

                                        string strAttachFileName = string.Empty;

                                        if (attach.LongFileName != null)
                                            strAttachFileName = attach.LongFileName;
                                        else if (attach.DisplayName != null)
                                            strAttachFileName = attach.DisplayName;
                                        else if (attach.FileName != null)
                                            strAttachFileName = attach.FileName;

                                        if (strAttachFileName.Length > 0)
                                        {
                                            strAttach = strAttach + strAttachFileName;
                                            strAttach = strAttach + ";";
                                        }
                                    }


                                    strBody = string.Empty;
                                    string strDomainName = string.Empty;

                                    try
                                    {

                                        // A fixed line of text is shown above the header table. It
                                        // is set inside a try and does not depend on the message.
                                        strDomainName = "company.example";
                                    }
                                    catch { }

                                    // The page opens with a white body, the fixed line in a small
                                    // Arial block, and a bordered, full-width table with collapsed
                                    // borders. That table gets one row per header field that is
                                    // present.
                                    strBody = "<html><body bgcolor = '#FFFFFF'  ><div style='font-family: arial; font-size: 9pt; font-weight: normal'>" + strDomainName + "<br/><br/></div><br><br><table border='1' cellpadding='0' cellspacing='0' style='border-collapse: collapse; width: 100%' id='AutoNumber1' height='136'>";

                                    // Each header row is added in its own try, so a value that
                                    // throws, such as a null From or Subject, only drops that row
                                    // and the rest of the table is still built. The date is
                                    // written as DateTime.ToString gives it, in the current
                                    // culture's format.
                                    try
                                    {
                                        if (mail.Date.ToString().Length > 0)
                                            strBody = strBody + "<tr><td width='15%' height='20'><b>Date</b></td><td width='85%' height='20'>" + mail.Date.ToString() + "</td></tr>";
                                    }
                                    catch { }


                                    try
                                    {
                                        // From, To, Cc, Bcc and Subject pass through
                                        // WebUtility.HtmlEncode. An address such as Name
                                        // <user@host> therefore shows its angle brackets as text
                                        // rather than being read as a tag.
                                        if (mail.From.ToString().Length > 0)
                                            strBody = strBody + "<tr><td height='20'><b>From</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.From.ToString()) + "</td></tr>";
                                    }
                                    catch { }
                                    try
                                    {
                                        if (mail.To.ToString().Length > 0)
                                            strBody = strBody + "<tr><td height='20'><b>To</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.To.ToString()) + "</td></tr>";
                                    }
                                    catch { }
                                    // The Cc and Bcc rows appear only when their collection holds
                                    // at least one address. From and To are tested by the length
                                    // of their text form instead.
                                    try
                                    {
                                        if (mail.CC.Count > 0)
                                            strBody = strBody + "<tr><td height='20'><b>Cc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.CC.ToString()) + "</td></tr>";
                                    }
                                    catch { }
                                    try
                                    {
                                        if (mail.Bcc.Count > 0)
                                            strBody = strBody + "<tr><td height='20'><b>Bcc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Bcc.ToString()) + "</td></tr>";
                                    }
                                    catch { }

                                    try
                                    {
                                        if (mail.Subject.ToString().Length > 0)
                                            strBody = strBody + "<tr><td height='20'><b>Subject</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Subject.ToString()) + "</td></tr>";
                                    }
                                    catch { }



                                    // The Attachments row appears only when at least one
                                    // attachment had a name.
                                    if (strAttach.Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Attachments</b></td><td height='20'>" + strAttach.ToString() + "</td></tr>";


                                    // Closes the header table before the message content is
                                    // appended.
                                    strBody = strBody + "</b></font></td></tr></table>";


                                    // After a horizontal rule, the earlier HTML rendering is
                                    // decoded as UTF-8 and appended whole, and the outer body and
                                    // html elements are closed. The header table thus sits above
                                    // the complete message page.
                                    strBody = strBody + ("<br/><hr width = \"100 % \"  size=\"2\"/><br/>");
                                    strBody = strBody + Encoding.UTF8.GetString(bytesForHTML);
                                    strBody = strBody + ("</body></html>");

                                    // The wrapped page replaces the library's rendering in the
                                    // same file. It is encoded as UTF-8 with no byte order mark,
                                    // since GetBytes emits none.
                                    File.WriteAllBytes(strMSG_To_HTML_File, Encoding.UTF8.GetBytes(strBody));



                                }
                                catch { }

                            }

                        }

                        // Type 2 writes an EML file, named and probed like the other outputs.
                        if (iSavingType == 2)
                        {
                            string strFileName = string.Empty;
                            string checkEMLFile = string.Empty;

                            strFileName = GetEmailFileName(mm, num, strTreePath);
                            checkEMLFile = folderPath + @"\" + strFileName + ".eml";
                            // When iOutputEMLType is 4, the final name gets a further .pdf, e.g.
                            // Report.eml.pdf. This existence check already looks at that final
                            // name.
                            if (File.Exists(checkEMLFile + (iOutputEMLType == 4 ? ".pdf" : "")))
                            {
                                checkEMLFile = string.Empty;
                                checkEMLFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".eml";
                            }

                            // The probe creates the name without the .pdf ending; that ending is
                            // added only after the fallback decision below.
                            try
                            {

                                File.Create(checkEMLFile).Close();

                            }
                            catch { }

                            if (File.Exists(checkEMLFile))
                                File.Delete(checkEMLFile);
                            else
                                checkEMLFile = folderPath + @"\" + num.ToString() + ".eml";

                            // The extra ending comes after the fallback, so for num 12 the
                            // fallback becomes 12.eml.pdf. The content is still written with the
                            // default EML options.
                            if (iOutputEMLType == 4)
                                checkEMLFile = checkEMLFile +".pdf";

                            mm.Save(checkEMLFile, Aspose.Email.Mail.SaveOptions.DefaultEml);

                        }

                        // Type 4 appends mm to emlWriter. The setup at the top either opened that
                        // writer for this folder or kept it from an earlier message of the same
                        // folder.
                        if (iSavingType == 4)
                        {
                            emlWriter.WriteMessage(mm);
                        }

                        // Type 5 writes a PDF in four steps: the message goes to MSG, then to HTML
                        // with the header table; the HTML is rendered to PDF; and the attachments
                        // are embedded as PDF file attachments.
                        if (iSavingType == 5)
                        {

                            //Convert .msg to .html, then .html to .pdf
                            Directory.CreateDirectory(folderPath + @"\TEMP");

                            // A TEMP subfolder of folderPath is created just above for the
                            // intermediate PDFs; CreateDirectory does nothing when it already
                            // exists. The MSG round trip matches the HTML branch: 12.msg is saved,
                            // reloaded, and deleted once 12.html exists.
                            string strConvert_MSG_EML = folderPath + @"\" + num.ToString() + ".msg";

                            mm.Save(strConvert_MSG_EML, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                            // Failures inside this try, including every PDF step, are swallowed
                            // without counting the item.
                            try
                            {

                                MailMessage mail = MailMessage.Load(strConvert_MSG_EML);

                                string strConvert_EML_HTML = folderPath + @"\" + num.ToString() + ".html";

                                // The HTML is written under the bare number, e.g. 12.html, not
                                // under the subject-based name. It is an intermediate file and is
                                // deleted at the end of this branch.
                                mail.Save(strConvert_EML_HTML, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                //delete and remove .msg file
                                if (File.Exists(strConvert_MSG_EML))
                                    File.Delete(strConvert_MSG_EML);

                                ////read .html file
                                Byte[] bytesForHTML = File.ReadAllBytes(strConvert_EML_HTML);


                                // As in the HTML branch, this MAPI form supplies the attachment
                                // names here. Later, it also supplies the attachments to embed.
                                MapiMessage message = MapiMessage.FromMailMessage(mail);

                                string strAttach = string.Empty;
                                string strBody = string.Empty;


                                string strFrom = string.Empty;

                                try
                                {
                                    string strDate = mail.Date.ToString();
                                }
                                catch { }

                                string strCC = string.Empty;

                                try
                                {
                                    if (mail.CC.Count > 0)
                                    {
                                        string strCC_Body = mail.CC.ToString();
                                    }
                                }
                                catch { }


                                // The names gathered in this first pass fill the Attachments row
                                // of the page. The files themselves are embedded in a second pass
                                // over the same attachments.
                                foreach (MapiAttachment attach in message.Attachments)
                                {

                                    string strAttachFileName = string.Empty;

                                    if (attach.LongFileName != null)
                                        strAttachFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strAttachFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strAttachFileName = attach.FileName;

                                    if (strAttachFileName.Length > 0)
                                    {
                                        strAttach = strAttach + strAttachFileName;
                                        strAttach = strAttach + ";";
                                    }
                                }


                                strBody = string.Empty;
                                string strDomainName = string.Empty;
                                string strSubject = string.Empty;

                                try
                                {

                                    strDomainName = "company.example";
                                }
                                catch { }

                                // The page is built as in the HTML branch: the fixed line, the
                                // header table, a rule, and then the earlier rendering.
                                strBody = "<html><body bgcolor = '#FFFFFF'  ><div style='font-family: arial; font-size: 9pt; font-weight: normal'>" + strDomainName + "<br/><br/></div><br><br><table border='1' cellpadding='0' cellspacing='0' style='border-collapse: collapse; width: 100%' id='AutoNumber1' height='136'>";

                                try
                                {
                                    // As before, each row sits in its own try, so a missing field
                                    // leaves out only that row.
                                    if (mail.Date.ToString().Length > 0)
                                        strBody = strBody + "<tr><td width='15%' height='20'><b>Date</b></td><td width='85%' height='20'>" + mail.Date.ToString() + "</td></tr>";
                                }
                                catch { }


                                try
                                {
                                    if (mail.From.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>From</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.From.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.To.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>To</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.To.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.CC.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Cc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.CC.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.Bcc.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Bcc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Bcc.ToString()) + "</td></tr>";
                                }
                                catch { }

                                try
                                {
                                    if (mail.Subject.ToString().Length > 0)
                                    {
                                        strBody = strBody + "<tr><td height='20'><b>Subject</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Subject.ToString()) + "</td></tr>";
                                        strSubject = mail.Subject.ToString();

                                        string strTrim_File_Name = strSubject.Trim();

                                        strSubject = strSubject.Replace(':', '_');
                                        strSubject = strSubject.Replace('*', '_');
                                        strSubject = strSubject.Replace('?', '_');
                                        strSubject = strSubject.Replace('>', '_');
                                        strSubject = strSubject.Replace('<', '_');
                                        strSubject = strSubject.Replace('|', '_');
                                        strSubject = strSubject.Replace('\"', '_');
                                        strSubject = strSubject.Replace('\\', '_');
                                        strSubject = strSubject.Replace('/', '_');
                                        strSubject = strSubject.Replace('\t', '_');
                                        strSubject = strSubject.Replace('\n', '_');

                                    }
                                }
                                catch { }



                                // Listed only when at least one attachment had a name; the list is
                                // not HTML-encoded.
                                if (strAttach.Length > 0)
                                    strBody = strBody + "<tr><td height='20'><b>Attachments</b></td><td height='20'>" + strAttach.ToString() + "</td></tr>";


                                strBody = strBody + "</b></font></td></tr></table>";


                                strBody = strBody + ("<br/><hr width = \"100 % \"  size=\"2\"/><br/>");
                                strBody = strBody + Encoding.UTF8.GetString(bytesForHTML);
                                strBody = strBody + ("</body></html>");

                                // The wrapped page overwrites 12.html and becomes the input of the
                                // PDF renderer below.
                                File.WriteAllBytes(strConvert_EML_HTML, Encoding.UTF8.GetBytes(strBody));


                                // Start convert from .html to .pdf

                                string strFileName = string.Empty;
                                string checkPDFFile = string.Empty;

                                // The PDF name comes from GetEmailFileName for the reloaded
                                // message. It then goes through the same suffix and probe steps as
                                // the other branches.
                                strFileName = GetEmailFileName(mail, num, strTreePath);
                                checkPDFFile = folderPath + @"\" + strFileName + ".pdf";
                                if (File.Exists(checkPDFFile))
                                {
                                    checkPDFFile = string.Empty;

                                    checkPDFFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".pdf";
                                }

                                try
                                {

                                    File.Create(checkPDFFile).Close();

                                }
                                catch { }

                                if (File.Exists(checkPDFFile))
                                    File.Delete(checkPDFFile);
                                else
                                    checkPDFFile = folderPath + @"\" + num.ToString() + ".pdf";

                                // Without attachments, the renderer writes straight to the final
                                // name. With attachments, it writes to folderPath\TEMP\.pdf, a
                                // file with an empty base name, because the final PDF is then
                                // produced by copying the stamped version that holds the embedded
                                // files.
                                string strConvert_PDF_FilePath = checkPDFFile;

                                if (message.Attachments.Count > 0)
                                    strConvert_PDF_FilePath = folderPath + @"\" + @"TEMP\" + ".pdf";

                                // NReco's HtmlToPdfConverter renders the HTML file. A failure of
                                // this first attempt is swallowed and detected by the existence
                                // check that follows.
                                var htmlToPdf = new NReco.PdfGenerator.HtmlToPdfConverter();

                                try
                                {
                                    htmlToPdf.GeneratePdfFromFile(strConvert_EML_HTML, null, strConvert_PDF_FilePath);
                                }
                                catch
                                {
                                }

                                // If no PDF appeared, the HTML is copied into a TEMP folder under
                                // the system temporary path and rendered there, and the result is
                                // copied to the intended path. Path.GetTempPath ends with a
                                // separator, so the files are TEMP\.html and TEMP\.pdf under it.
                                // An exception from this second attempt leaves the branch through
                                // its catch.
                                if (!File.Exists(strConvert_PDF_FilePath))
                                {
                                    string strURL_TEMP_HTML = Path.GetTempPath();
                                    string strURL_TEMP_PDF = Path.GetTempPath();
                                    strURL_TEMP_PDF = strURL_TEMP_PDF + @"TEMP\" + ".pdf";
                                    strURL_TEMP_HTML = strURL_TEMP_HTML + @"TEMP\" + ".html";

                                    if (File.Exists(strConvert_EML_HTML))
                                        File.Copy(strConvert_EML_HTML, strURL_TEMP_HTML, true);

                                    htmlToPdf.GeneratePdfFromFile(strURL_TEMP_HTML, null, strURL_TEMP_PDF);

                                    if (File.Exists(strURL_TEMP_PDF))
                                        File.Copy(strURL_TEMP_PDF, strConvert_PDF_FilePath, true);

                                    File.Delete(strURL_TEMP_HTML);
                                    File.Delete(strURL_TEMP_PDF);

                                }

                                //End convert from .html to .pdf
                                //***Start Appending the attachments as pdf to the existing pdf converted from .html

                                string strPDFFilePath = folderPath + @"\" + @"TEMP\combined.pdf";

                                using PdfReader pdfReader = new PdfReader(strConvert_PDF_FilePath);
                                using FileStream fileStream = new FileStream(strPDFFilePath, FileMode.Create);
                                // The rendered PDF is read and stamped into
                                // folderPath\TEMP\combined.pdf, and the stamper's writer is used
                                // to embed the attachments. The reader and the file stream are
                                // using declarations, so they are disposed when this try block
                                // ends.
                                PdfStamper pdfStamper = new PdfStamper(pdfReader, fileStream);

                                PdfWriter writer = pdfStamper.Writer;

                                // Second pass over the attachments: each one is saved into
                                // folderPath under its bare file name, embedded, and deleted
                                // again.
                                foreach (MapiAttachment attach in message.Attachments)
                                {
                                    string strAttachFileName = string.Empty;

                                    if (attach.LongFileName != null)
                                        strAttachFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strAttachFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strAttachFileName = attach.FileName;

                                    // Each attachment has its own try, so one that cannot be saved
                                    // or embedded is skipped while the rest are still embedded. An
                                    // attachment with no name gives a path that is the folder
                                    // itself; saving there fails and the attachment is skipped
                                    // this way.
                                    try
                                    {
                                        if (strAttachFileName != null)
                                        {
                                            

                                            // Path.GetFileName drops any directory part, so an
                                            // attachment named docs\a.pdf is saved as a.pdf
                                            // directly in folderPath.
                                            strAttachFileName = Path.GetFileName(strAttachFileName);

                                            attach.Save(folderPath + '\\' + strAttachFileName);

                                            string strAttachFile = folderPath + '\\' + strAttachFileName;
                                            // With no byte array passed, iTextSharp reads the file
                                            // from the given path, which is why the attachment is
                                            // saved to disk first. The full path is also the name
                                            // shown for the file inside the PDF.
                                            PdfFileSpecification pdfFileSpecification = PdfFileSpecification.FileEmbedded(writer, strAttachFile, strAttachFile, null);

                                            // Registers the embedded file as a document-level
                                            // attachment of the output PDF, using the full path as
                                            // its description.
                                            writer.AddFileAttachment(strAttachFile, pdfFileSpecification);

                                            if (File.Exists(strAttachFile))
                                                File.Delete(strAttachFile);

                                        }
                                    }
                                    catch { }
                                }


                                // Closing the stamper writes the finished combined.pdf. This must
                                // happen before the file is checked and copied below.
                                pdfStamper.Close();

                                // With attachments, the intermediate TEMP\.pdf is removed,
                                // combined.pdf is copied to the final name reserved earlier, and
                                // combined.pdf is then deleted. Without attachments, the renderer
                                // already wrote the final name, so combined.pdf is simply
                                // discarded.
                                if (File.Exists(strPDFFilePath))
                                {
                                    if (message.Attachments.Count > 0)
                                    {
                                        if (File.Exists(strConvert_PDF_FilePath))
                                            File.Delete(strConvert_PDF_FilePath);

                                        File.Copy(strPDFFilePath, checkPDFFile);
                                        File.Delete(strPDFFilePath);
                                    }
                                    else
                                    {

                                        if (File.Exists(strPDFFilePath))
                                            File.Delete(strPDFFilePath);
                                    }
                                }

                                //*** END


                                if (File.Exists(strConvert_EML_HTML))
                                    File.Delete(strConvert_EML_HTML);



                            }
                            catch
                            {

                            }



                        }


                        // Type 6 prints the message to PDF through the mail library's printer. The
                        // intermediate here is EML, e.g. 12.eml, which is reloaded and deleted
                        // once the HTML is written. The attachments are extracted into an
                        // ATTACHMENTS subfolder of folderPath and left there.
                        if (iSavingType == 6)
                        {

                            //Convert .eml to .html, then print the message

                            string strConvert_MSG_EML = folderPath + @"\" + num.ToString() + ".eml";

                            mm.Save(strConvert_MSG_EML, Aspose.Email.Mail.SaveOptions.DefaultEml);

                            // Failures are swallowed without counting. The attachment loop has no
                            // try of its own, so a single attachment that cannot be saved ends the
                            // branch and no PDF is written for that message.
                            try
                            {

                                MailMessage mail = MailMessage.Load(strConvert_MSG_EML);

                                string strConvert_EML_HTML = folderPath + @"\" + num.ToString() + ".html";

                                mail.Save(strConvert_EML_HTML, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                //delete and remove .eml file
                                if (File.Exists(strConvert_MSG_EML))
                                    File.Delete(strConvert_MSG_EML);

                                ////read .html file
                                Byte[] bytesForHTML = File.ReadAllBytes(strConvert_EML_HTML);


                                // This MAPI form is used only for the attachment loop that
                                // follows.
                                MapiMessage message = MapiMessage.FromMailMessage(mail);

                                string strAttach = string.Empty;
                                string strBody = string.Empty;


                                string strFrom = string.Empty;

                                try
                                {
                                    string strDate = mail.Date.ToString();
                                }
                                catch { }

                                string strCC = string.Empty;

                                try
                                {
                                    if (mail.CC.Count > 0)
                                    {
                                        string strCC_Body = mail.CC.ToString();
                                    }
                                }
                                catch { }


                                foreach (MapiAttachment attach in message.Attachments)
                                {

                                    string strAttachFileName = string.Empty;

                                    if (attach.LongFileName != null)
                                        strAttachFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strAttachFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strAttachFileName = attach.FileName;

                                    // The subfolder is created the first time it is needed; later
                                    // attachments and later messages written to the same
                                    // folderPath share it.
                                    string workPath = folderPath + @"\ATTACHMENTS";
                                    if (!System.IO.Directory.Exists(workPath))
                                    {

                                        Directory.CreateDirectory(workPath);

                                    }

                                    strAttachFileName = Path.GetFileName(strAttachFileName);
                                    // An attachment with no name gets one, as a folder path cannot be saved to.
                                    if (strAttachFileName.Length == 0)
                                        strAttachFileName = num.ToString() + "_attachment";

                                    // Names from different messages meet in this one folder. When
                                    // a.pdf already exists, the number is prefixed, giving
                                    // 12_a.pdf for num 12; only that one prefix is tried.
                                    var attachmentPath = workPath + "\\" + strAttachFileName;

                                    if (File.Exists(attachmentPath))
                                    {
                                        var strNewFileName = num.ToString()+"_"+strAttachFileName;
                                        strAttachFileName = strNewFileName;
                                        attachmentPath = workPath + "\\" + strAttachFileName;
                                        
                                    }
                                    // The attachment is saved before its name is listed, so the
                                    // Attachments row shows the name actually used on disk, prefix
                                    // included.
                                    attach.Save(attachmentPath);

                                    // After the fallback name given above, this test always
                                    // passes, so every saved attachment is listed.
                                    if (strAttachFileName.Length > 0)
                                    {
                                            strAttach = strAttach + strAttachFileName;
                                            strAttach = strAttach + ";";
                                    }
                                }


                                strBody = string.Empty;
                                string strDomainName = string.Empty;
                                string strSubject = string.Empty;

                                try
                                {

                                    strDomainName = "company.example";
                                }
                                catch { }

                                // Same page layout as the HTML and PDF branches; here the
                                // Attachments row names the extracted files.
                                strBody = "<html><body bgcolor = '#FFFFFF'  ><div style='font-family: arial; font-size: 9pt; font-weight: normal'>" + strDomainName + "<br/><br/></div><br><br><table border='1' cellpadding='0' cellspacing='0' style='border-collapse: collapse; width: 100%' id='AutoNumber1' height='136'>";

                                try
                                {
                                    if (mail.Date.ToString().Length > 0)
                                        strBody = strBody + "<tr><td width='15%' height='20'><b>Date</b></td><td width='85%' height='20'>" + mail.Date.ToString() + "</td></tr>";
                                }
                                catch { }


                                try
                                {
                                    if (mail.From.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>From</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.From.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.To.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>To</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.To.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.CC.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Cc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.CC.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.Bcc.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Bcc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Bcc.ToString()) + "</td></tr>";
                                }
                                catch { }

                                try
                                {
                                    if (mail.Subject.ToString().Length > 0)
                                    {
                                        strBody = strBody + "<tr><td height='20'><b>Subject</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Subject.ToString()) + "</td></tr>";
                                        strSubject = mail.Subject.ToString();

                                        string strTrim_File_Name = strSubject.Trim();

                                        strSubject = strSubject.Replace(':', '_');
                                        strSubject = strSubject.Replace('*', '_');
                                        strSubject = strSubject.Replace('?', '_');
                                        strSubject = strSubject.Replace('>', '_');
                                        strSubject = strSubject.Replace('<', '_');
                                        strSubject = strSubject.Replace('|', '_');
                                        strSubject = strSubject.Replace('\"', '_');
                                        strSubject = strSubject.Replace('\\', '_');
                                        strSubject = strSubject.Replace('/', '_');
                                        strSubject = strSubject.Replace('\t', '_');
                                        strSubject = strSubject.Replace('\n', '_');

                                    }
                                }
                                catch { }

                                try
                                {
                                    // The Attachments row lists the saved names, each followed by
                                    // a semicolon, e.g. a.pdf;12_b.png;.
                                    if (strAttach.Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Attachments</b></td><td height='20'>" + strAttach.ToString() + "</td></tr>";
                                }
                                catch{}
                                

                                strBody = strBody + "</b></font></td></tr></table>";


                                strBody = strBody + ("<br/><hr width = \"100 % \"  size=\"2\"/><br/>");
                                strBody = strBody + Encoding.UTF8.GetString(bytesForHTML);
                                strBody = strBody + ("</body></html>");

                                // The wrapped page becomes the message's HTML body, since the
                                // printer below renders the MailMessage object rather than the
                                // HTML file.
                                mail.HtmlBody = strBody;

                                // The wrapped page is also written to 12.html. That file is
                                // deleted right after printing.
                                File.WriteAllBytes(strConvert_EML_HTML, Encoding.UTF8.GetBytes(strBody));


                                string strFileName = string.Empty;

                                // The PDF name goes through the same subject, suffix and probe
                                // steps as in the other branches.
                                strFileName = GetEmailFileName(mail, num, strTreePath);

                                string checkPDFFile = folderPath + @"\" + strFileName + ".pdf";
                                if (File.Exists(checkPDFFile))
                                {
                                    checkPDFFile = string.Empty;

                                    checkPDFFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".pdf";
                                }

                                try
                                {

                                    File.Create(checkPDFFile).Close();

                                }
                                catch { }

                                if (File.Exists(checkPDFFile))
                                    File.Delete(checkPDFFile);
                                else
                                    checkPDFFile = folderPath + @"\" + num.ToString() + ".pdf";

                                // MailPrinter renders mail, with its new HTML body, directly into
                                // the reserved PDF path. Its formatting flags are cleared before
                                // printing.
                                MailPrinter mailPrinter = new MailPrinter();
                                mailPrinter.FormattingFlags = MessageFormattingFlags.None;
                                mailPrinter.Print(mail, checkPDFFile, PrintFormat.Pdf);

                                if (File.Exists(strConvert_EML_HTML))
                                    File.Delete(strConvert_EML_HTML);


                            }
                            catch
                            {

                            }



                        }


                        // Type 7 produces a Word .doc file. It uses the same EML round trip,
                        // attachment extraction and page building as type 6, then the useOffice
                        // converter turns the HTML file into the document.
                        if (iSavingType == 7)
                        {

                            //Convert .eml to .html, then .html to .doc
                            string strConvert_MSG_EML = folderPath + @"\" + num.ToString() + ".eml";

                            mm.Save(strConvert_MSG_EML, Aspose.Email.Mail.SaveOptions.DefaultEml);

                            // Failures in this branch are swallowed and not counted. As in type 6,
                            // a failing attachment save ends the whole branch.
                            try
                            {

                                MailMessage mail = MailMessage.Load(strConvert_MSG_EML);

                                string strConvert_EML_HTML = folderPath + @"\" + num.ToString() + ".html";

                                mail.Save(strConvert_EML_HTML, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                //delete and remove .eml file
                                if (File.Exists(strConvert_MSG_EML))
                                    File.Delete(strConvert_MSG_EML);

                                ////read .html file
                                Byte[] bytesForHTML = File.ReadAllBytes(strConvert_EML_HTML);


                                // The MAPI form supplies the attachments that are extracted next.
                                MapiMessage message = MapiMessage.FromMailMessage(mail);

                                string strAttach = string.Empty;
                                string strBody = string.Empty;


                                string strFrom = string.Empty;

                                try
                                {
                                    string strDate = mail.Date.ToString();
                                }
                                catch { }

                                string strCC = string.Empty;

                                try
                                {
                                    if (mail.CC.Count > 0)
                                    {
                                        string strCC_Body = mail.CC.ToString();
                                    }
                                }
                                catch { }


                                foreach (MapiAttachment attach in message.Attachments)
                                {

                                    string strAttachFileName = string.Empty;

                                    if (attach.LongFileName != null)
                                        strAttachFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strAttachFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strAttachFileName = attach.FileName;

                                    // Attachments go into the ATTACHMENTS subfolder, and only
                                    // their names are written into the page.
                                    string workPath = folderPath + @"\ATTACHMENTS";
                                    if (!System.IO.Directory.Exists(workPath))
                                    {

                                        Directory.CreateDirectory(workPath);

                                    }

                                    strAttachFileName = Path.GetFileName(strAttachFileName);
                                    // An attachment with no name gets one, as a folder path cannot be saved to.
                                    if (strAttachFileName.Length == 0)
                                        strAttachFileName = num.ToString() + "_attachment";

                                    // When the name is taken, the message number is prefixed once,
                                    // as in the print branch.
                                    var attachmentPath = workPath + "\\" + strAttachFileName;

                                    if (File.Exists(attachmentPath))
                                    {
                                        var strNewFileName = num.ToString() + "_" + strAttachFileName;
                                        strAttachFileName = strNewFileName;
                                        attachmentPath = workPath + "\\" + strAttachFileName;

                                    }
                                    attach.Save(attachmentPath);

                                    if (strAttachFileName.Length > 0)
                                    {
                                        strAttach = strAttach + strAttachFileName;
                                        strAttach = strAttach + ";";
                                    }
                                }


                                strBody = string.Empty;
                                string strDomainName = string.Empty;
                                string strSubject = string.Empty;

                                try
                                {

                                    strDomainName = "company.example";
                                }
                                catch { }

                                // Same page layout as the other branches: fixed line, header
                                // table, rule, then the earlier rendering.
                                strBody = "<html><body bgcolor = '#FFFFFF'  ><div style='font-family: arial; font-size: 9pt; font-weight: normal'>" + strDomainName + "<br/><br/></div><br><br><table border='1' cellpadding='0' cellspacing='0' style='border-collapse: collapse; width: 100%' id='AutoNumber1' height='136'>";

                                try
                                {
                                    if (mail.Date.ToString().Length > 0)
                                        strBody = strBody + "<tr><td width='15%' height='20'><b>Date</b></td><td width='85%' height='20'>" + mail.Date.ToString() + "</td></tr>";
                                }
                                catch { }


                                try
                                {
                                    if (mail.From.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>From</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.From.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.To.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>To</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.To.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.CC.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Cc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.CC.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.Bcc.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Bcc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Bcc.ToString()) + "</td></tr>";
                                }
                                catch { }

                                try
                                {
                                    if (mail.Subject.ToString().Length > 0)
                                    {
                                        strBody = strBody + "<tr><td height='20'><b>Subject</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Subject.ToString()) + "</td></tr>";
                                        strSubject = mail.Subject.ToString();

                                        string strTrim_File_Name = strSubject.Trim();

                                        strSubject = strSubject.Replace(':', '_');
                                        strSubject = strSubject.Replace('*', '_');
                                        strSubject = strSubject.Replace('?', '_');
                                        strSubject = strSubject.Replace('>', '_');
                                        strSubject = strSubject.Replace('<', '_');
                                        strSubject = strSubject.Replace('|', '_');
                                        strSubject = strSubject.Replace('\"', '_');
                                        strSubject = strSubject.Replace('\\', '_');
                                        strSubject = strSubject.Replace('/', '_');
                                        strSubject = strSubject.Replace('\t', '_');
                                        strSubject = strSubject.Replace('\n', '_');

                                    }
                                }
                                catch { }

                                try
                                {
                                    if (strAttach.Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Attachments</b></td><td height='20'>" + strAttach.ToString() + "</td></tr>";
                                }
                                catch { }


                                strBody = strBody + "</b></font></td></tr></table>";

                                strBody = strBody + ("<br/><hr width = \"100 % \"  size=\"2\"/><br/>");
                                strBody = strBody + Encoding.UTF8.GetString(bytesForHTML);
                                strBody = strBody + ("</body></html>");

                                // HtmlBody is set as in the print branch, but the converter below
                                // reads the file. The file written next is therefore what ends up
                                // in the document.
                                mail.HtmlBody = strBody;
                                File.WriteAllBytes(strConvert_EML_HTML, Encoding.UTF8.GetBytes(strBody));


                                string strFileName = string.Empty;

                                strFileName = GetEmailFileName(mail, num, strTreePath);

                                // The .doc name follows the same subject, suffix and probe steps
                                // as the other outputs.
                                string checkDOCFile = folderPath + @"\" + strFileName + ".doc";
                                if (File.Exists(checkDOCFile))
                                {
                                    checkDOCFile = string.Empty;

                                    checkDOCFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".doc";
                                }

                                try
                                {

                                    File.Create(checkDOCFile).Close();

                                }
                                catch { }

                                if (File.Exists(checkDOCFile))
                                    File.Delete(checkDOCFile);
                                else
                                    checkDOCFile = folderPath + @"\" + num.ToString() + ".doc";


                                // The converter turns the wrapped HTML file into a DOC at the
                                // reserved path. The HTML must be written before this call, and it
                                // is deleted after it.
                                useOffice.ConvertFile(strConvert_EML_HTML, checkDOCFile, UseOffice.eDirection.HTML_to_DOC);

                                if (File.Exists(strConvert_EML_HTML))
                                    File.Delete(strConvert_EML_HTML);


                            }
                            catch
                            {

                            }



                        }




                        // Type 8 matches type 7 step for step, except that the converter produces
                        // a .docx file.
                        if (iSavingType == 8)
                        {

                            //Convert .eml to .html, then .html to .docx
                            string strConvert_MSG_EML = folderPath + @"\" + num.ToString() + ".eml";

                            mm.Save(strConvert_MSG_EML, Aspose.Email.Mail.SaveOptions.DefaultEml);

                            // Failures here are swallowed and not counted in iFailedItems.
                            try
                            {

                                MailMessage mail = MailMessage.Load(strConvert_MSG_EML);

                                string strConvert_EML_HTML = folderPath + @"\" + num.ToString() + ".html";

                                mail.Save(strConvert_EML_HTML, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                //delete and remove .eml file
                                if (File.Exists(strConvert_MSG_EML))
                                    File.Delete(strConvert_MSG_EML);

                                ////read .html file
                                Byte[] bytesForHTML = File.ReadAllBytes(strConvert_EML_HTML);


                                // As in type 7, the MAPI form is used only to extract the
                                // attachments.
                                MapiMessage message = MapiMessage.FromMailMessage(mail);

                                string strAttach = string.Empty;
                                string strBody = string.Empty;


                                string strFrom = string.Empty;

                                try
                                {
                                    string strDate = mail.Date.ToString();
                                }
                                catch { }

                                string strCC = string.Empty;

                                try
                                {
                                    if (mail.CC.Count > 0)
                                    {
                                        string strCC_Body = mail.CC.ToString();
                                    }
                                }
                                catch { }


                                foreach (MapiAttachment attach in message.Attachments)
                                {

                                    string strAttachFileName = string.Empty;

                                    if (attach.LongFileName != null)
                                        strAttachFileName = attach.LongFileName;
                                    else if (attach.DisplayName != null)
                                        strAttachFileName = attach.DisplayName;
                                    else if (attach.FileName != null)
                                        strAttachFileName = attach.FileName;

                                    // The ATTACHMENTS subfolder is created on first use and shared
                                    // by later messages written to the same folderPath.
                                    string workPath = folderPath + @"\ATTACHMENTS";
                                    if (!System.IO.Directory.Exists(workPath)) 
                                        System.IO.Directory.CreateDirectory(workPath);

                                    strAttachFileName = Path.GetFileName(strAttachFileName);
                                    // An attachment with no name gets one, as a folder path cannot be saved to.
                                    if (strAttachFileName.Length == 0)
                                        strAttachFileName = num.ToString() + "_attachment";

                                    var attachmentPath = workPath + "\\" + strAttachFileName;
                                    // An existing file of the same name leads to one number
                                    // prefix, e.g. 12_a.pdf.
                                    if (File.Exists(attachmentPath))
                                    {
                                        var strNewFileName = num.ToString() + "_" + strAttachFileName;
                                        strAttachFileName = strNewFileName;
                                        attachmentPath = workPath + "\\" + strAttachFileName;

                                    }
                                    attach.Save(attachmentPath);

                                    if (strAttachFileName.Length > 0)
                                    {
                                        strAttach = strAttach + strAttachFileName;
                                        strAttach = strAttach + ";";
                                    }
                                }


                                strBody = string.Empty;
                                string strDomainName = string.Empty;
                                string strSubject = string.Empty;

                                try
                                {

                                    strDomainName = "company.example";
                                }
                                catch { }

                                // The page layout is the same as in the other conversion branches.
                                strBody = "<html><body bgcolor = '#FFFFFF'  ><div style='font-family: arial; font-size: 9pt; font-weight: normal'>" + strDomainName + "<br/><br/></div><br><br><table border='1' cellpadding='0' cellspacing='0' style='border-collapse: collapse; width: 100%' id='AutoNumber1' height='136'>";

                                try
                                {
                                    if (mail.Date.ToString().Length > 0)
                                        strBody = strBody + "<tr><td width='15%' height='20'><b>Date</b></td><td width='85%' height='20'>" + mail.Date.ToString() + "</td></tr>";
                                }
                                catch { }


                                try
                                {
                                    if (mail.From.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>From</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.From.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.To.ToString().Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>To</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.To.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.CC.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Cc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.CC.ToString()) + "</td></tr>";
                                }
                                catch { }
                                try
                                {
                                    if (mail.Bcc.Count > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Bcc</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Bcc.ToString()) + "</td></tr>";
                                }
                                catch { }

                                try
                                {
                                    if (mail.Subject.ToString().Length > 0)
                                    {
                                        strBody = strBody + "<tr><td height='20'><b>Subject</b></td><td height='20'>" + WebUtility.HtmlEncode(mail.Subject.ToString()) + "</td></tr>";
                                        strSubject = mail.Subject.ToString();

                                        string strTrim_File_Name = strSubject.Trim();

                                        strSubject = strSubject.Replace(':', '_');
                                        strSubject = strSubject.Replace('*', '_');
                                        strSubject = strSubject.Replace('?', '_');
                                        strSubject = strSubject.Replace('>', '_');
                                        strSubject = strSubject.Replace('<', '_');
                                        strSubject = strSubject.Replace('|', '_');
                                        strSubject = strSubject.Replace('\"', '_');
                                        strSubject = strSubject.Replace('\\', '_');
                                        strSubject = strSubject.Replace('/', '_');
                                        strSubject = strSubject.Replace('\t', '_');
                                        strSubject = strSubject.Replace('\n', '_');

                                    }
                                }
                                catch { }

                                try
                                {
                                    if (strAttach.Length > 0)
                                        strBody = strBody + "<tr><td height='20'><b>Attachments</b></td><td height='20'>" + strAttach.ToString() + "</td></tr>";
                                }
                                catch { }


                                strBody = strBody + "</b></font></td></tr></table>";

                                strBody = strBody + ("<br/><hr width = \"100 % \"  size=\"2\"/><br/>");
                                strBody = strBody + Encoding.UTF8.GetString(bytesForHTML);
                                strBody = strBody + ("</body></html>");

                                // The file written next, not this property, is what the converter
                                // reads.
                                mail.HtmlBody = strBody;

                                File.WriteAllBytes(strConvert_EML_HTML, Encoding.UTF8.GetBytes(strBody));



                                string strFileName = string.Empty;

                                strFileName = GetEmailFileName(mail, num, strTreePath);

                                // The .docx name goes through the same suffix and probe steps as
                                // the .doc name.
                                string checkDOCFile = folderPath + @"\" + strFileName + ".docx";
                                if (File.Exists(checkDOCFile))
                                {
                                    checkDOCFile = string.Empty;

                                    checkDOCFile = folderPath + @"\" + strFileName + "_" + num.ToString() + ".docx";
                                }

                                try
                                {

                                    File.Create(checkDOCFile).Close();

                                }
                                catch { }

                                if (File.Exists(checkDOCFile))
                                    File.Delete(checkDOCFile);
                                else
                                    checkDOCFile = folderPath + @"\" + num.ToString() + ".docx";


                                // Converts the wrapped HTML to DOCX at the reserved path; the
                                // intermediate HTML is then deleted.
                                useOffice.ConvertFile(strConvert_EML_HTML, checkDOCFile, UseOffice.eDirection.HTML_to_DOCX);
                                   
                                if (File.Exists(strConvert_EML_HTML))
                                    File.Delete(strConvert_EML_HTML);


                            }
                            catch
                            {

                            }



                        }

                        // Type 10 stores the message as a document in a Notes database, using the
                        // Domino COM objects in ls_NotesSession and DestTemplateDbObj. It then
                        // files the document in the folder strCurrentFolder. The intermediates go
                        // to the system temporary path rather than folderPath.
                        if (iSavingType == 10)
                        {

                            //Convert .msg to .html, then store it as a Notes document

                            string strConvert_MSG_EML = Path.GetTempPath() + @"\" + num.ToString() + ".msg";

                            // The MSG intermediate is written to the system temporary folder under
                            // the message number.
                            mm.Save(strConvert_MSG_EML, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                            // Unlike the conversion branches above, a failure in this try is
                            // counted in iFailedItems.
                            try
                            {

                                MailMessage mail = MailMessage.Load(strConvert_MSG_EML);

                                // The HTML goes into a TEMP subfolder of the system temporary
                                // path. No header table is added in this branch, because the
                                // headers travel as MIME headers instead.
                                string strConvert_EML_HTML = Path.GetTempPath() + @"TEMP\" + num.ToString() + ".html";

                                mail.Save(strConvert_EML_HTML, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                // Nothing is stored in Notes unless the HTML file was written.
                                if (File.Exists(strConvert_EML_HTML))
                                {
                                    // From is taken from the reloaded message, while the subject,
                                    // To and the date come from mm.
                                    string strEncrypt_FROM = mail.From.ToString();
                                    string strEncrypt_SUBJECT = mm.Subject.ToString();


                                    Domino.NotesStream ns;
                                    Domino.NotesDocument notesDocument;
                                    Domino.NotesMIMEEntity entity;
                                    Domino.NotesMIMEHeader header;
                                    Domino.NotesRichTextItem rt;


                                    ns = ls_NotesSession.CreateStream();
                                    // The new document is created in DestTemplateDbObj and given
                                    // the Memo form.
                                    notesDocument = DestTemplateDbObj.CreateDocument();

                                    notesDocument.ReplaceItemValue("Form", "Memo");

                                    // The body is a MIME entity carrying Subject, To and From
                                    // headers. SENTDATE is set as a separate document item from
                                    // the date of mm.
                                    entity = notesDocument.CreateMIMEEntity("Body");

                                    header = entity.CreateHeader("Subject");
                                    header.SetHeaderVal(strEncrypt_SUBJECT);
                                    header = entity.CreateHeader("To");
                                    header.SetHeaderVal(mm.To.ToString());
                                    header = entity.CreateHeader("From");
                                    header.SetHeaderVal(strEncrypt_FROM);
                                    notesDocument.ReplaceItemValue("SENTDATE", mm.Date);

                                    // The stream is opened on the HTML file, and its bytes become
                                    // the MIME entity's content, declared as UTF-8 HTML.
                                    bool bOpenStatus = ns.Open(strConvert_EML_HTML, "");

                                    entity.SetContentFromBytes(ns, "text/html; charset=UTF-8", 0);

                                    // ConvertMime is set on the session after the MIME content is
                                    // in place.
                                    ls_NotesSession.ConvertMime = true;

                                    // Attachments go into a rich text item that is also named
                                    // Body. Each one is saved to the temporary path with the
                                    // spaces removed from its name, so my file.pdf becomes
                                    // myfile.pdf; it is then embedded and deleted. An attachment
                                    // that fails is skipped.
                                    rt = notesDocument.CreateRichTextItem("Body");
                                    foreach (Attachment attach in mm.Attachments)
                                    {
                                        try
                                        {
                                            string strAttachTempFile = Path.GetTempPath() + Path.GetFileName(attach.Name.Replace(" ", ""));

                                            attach.Save(strAttachTempFile);

                                            Domino.NotesEmbeddedObject embedObj = rt.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT,
                                                                                                      "",
                                                                                                      strAttachTempFile, "Body");
                                            File.Delete(strAttachTempFile);
                                        }
                                        catch { }
                                    }
                                    // Saved with force set to true, create-response set to true
                                    // and mark-read set to false, following the order of the
                                    // NotesDocument.Save parameters.
                                    bool bDocSaveStatus = notesDocument.Save(true, true, false);

                                    // Passing true lets PutInFolder create strCurrentFolder when
                                    // it does not exist yet.
                                    notesDocument.PutInFolder(strCurrentFolder, true);

                                    // The stream is closed before its source HTML file is deleted,
                                    // and the temporary MSG is removed after that.
                                    ns.Close();

                                  
                                    File.Delete(strConvert_EML_HTML);
                                    File.Delete(strConvert_MSG_EML);
                                    
                                }

                            }
                            catch
                            {
                                // Counts the message as failed when any step of the Notes export
                                // throws.
                                iFailedItems++;
                            }



                        }

                    }
                }
                catch { iFailedItems++; }
            }
            catch
            {
                // Counts a failure that escapes the inner block, in practice one from the mbox
                // setup.
                iFailedItems++;
            }


        }
    }
}
