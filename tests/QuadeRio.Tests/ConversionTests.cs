/*
 * Runs the converter once per output format through FormDriver and reads back what it wrote with
 * the matching reader: plain text for Notes and PST, MsgReader, MimeKit, pdftotext, raw PDF bytes
 * and Open XML. Each run gets its own folder in the temp directory, named from its format and
 * naming option, so runs never share output. The expected paths follow an output tree that mirrors
 * src: each mbox becomes a folder with one file per message, the second named with _2, and
 * Single.eml's file sits beside those folders.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using MimeKit;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>
    /// One run a format, through the form as the user drives it, on two mbox files (one in a
    /// subfolder) and one EML message; each test reads back what was written.
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// Base of every run's folder. Format and naming are appended without a separator, so
        /// Run(3, 10) uses quaderio-convert3-10 in the temp directory.
        /// </summary>
        static readonly string Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "quaderio-convert");
        /// <summary>
        /// The five bodies FormDriver.WriteSource writes: four in the two mbox files and one in
        /// Single.eml.
        /// </summary>
        static readonly string[] Bodies = { "Body one", "Body two", "Body three", "Body four", "Body five" };

        /// <summary>
        /// Writes a fresh source tree, converts it, and fails if no message box was shown or any of
        /// them reported a failure. Formats above 3 turn on the professional edition. The returned
        /// folder is always root/out, even when target names a file inside it, as the PST test does
        /// with out/mail.pst.
        /// </summary>
        static string Run(int format, int naming = 0, string target = null)
        {
            string root = Root + format + "-" + naming;
            using (var driver = new FormDriver(professional: format > 3))
            {
                driver.BrowseSource(FormDriver.WriteSource(root));
                driver.Convert(target == null ? System.IO.Path.Combine(root, "out") : System.IO.Path.Combine(root, target), format, naming);
                Assert.NotEmpty(driver.Messages);
                Assert.DoesNotContain(driver.Messages, m => m.Contains("could not be converted"));
            }
            return System.IO.Path.Combine(root, "out");
        }

        static string[] Files(string folder, string pattern)
        {
            // Paths are made relative by cutting off the folder and one separator, then sorted so
            // they can be compared in order. For example, root/out/src/Single.eml becomes
            // src/Single.eml.
            return Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f).ToArray();
        }

        /// <summary>The text of a PDF, read with poppler's pdftotext.</summary>
        static string PdfText(string file)
        {
            // The output argument "-" makes pdftotext print to standard output, which is read to
            // the end before the process is disposed; pdftotext has to be on the PATH.
            var start = new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(start))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void NotesWritesOneDatabasePerMailFileWithEveryMessage()
        {
            string output = Run(0);
            // One database per mail file, read here as text. Its name comes from the file's path
            // under src with the separator as an underscore, so Sub.sbd/Work becomes
            // Sub.sbd_Work.nsf.
            string inbox = File.ReadAllText(System.IO.Path.Combine(output, "Inbox.nsf"));
            Assert.Contains("Subject: One", inbox);
            Assert.Contains("Subject: Two", inbox);
            Assert.Contains("ann@example.com", inbox);
            Assert.Contains("Body two", inbox);
            // This line comes from NotesDatabase.GrantAccess, so it checks that the run gave
            // Anonymous no access.
            Assert.Contains("ACL: Anonymous = ACLLEVEL_NOACCESS", inbox);
            Assert.Contains("Body four", File.ReadAllText(System.IO.Path.Combine(output, "Sub.sbd_Work.nsf")));
        }

        [Fact]
        public void PstHoldsTheFolderTreeAndEveryMessage()
        {
            // Here the target names the store file itself; the store lists its folders by path,
            // one backslash per level, as the next check expects.
            string output = Run(1, 0, "out/mail.pst");
            string store = File.ReadAllText(System.IO.Path.Combine(output, "mail.pst"));
            Assert.Contains("Folder: \\src\\Sub.sbd\\Work", store);
            Assert.Contains("Attachment: notes.txt", store);
            // All five bodies, Single.eml's included, end up in the one store.
            foreach (string body in Bodies)
                Assert.Contains(body, store);
        }

        [Fact]
        public void MsgFilesOpenInMsgReader()
        {
            string output = Run(2);
            Assert.Equal(new[] { "src/Inbox/Inbox.msg", "src/Inbox/Inbox_2.msg", "src/Single.msg", "src/Sub.sbd/Work/Work.msg", "src/Sub.sbd/Work/Work_2.msg" }, Files(output, "*.msg"));
            // Message Three, the one with notes.txt, is first in the Work mbox, so it is Work.msg.
            using (var msg = new MsgReader.Outlook.Storage.Message(System.IO.Path.Combine(output, "src/Sub.sbd/Work/Work.msg")))
            {
                Assert.Equal("Three", msg.Subject);
                Assert.Contains("Body three", msg.BodyText);
                Assert.Single(msg.Attachments);
            }
        }

        [Fact]
        public void EmlFilesKeepTheSourceTree()
        {
            string output = Run(3);
            Assert.Equal(new[] { "src/Inbox/Inbox.eml", "src/Inbox/Inbox_2.eml", "src/Single.eml", "src/Sub.sbd/Work/Work.eml", "src/Sub.sbd/Work/Work_2.eml" }, Files(output, "*.eml"));
            // Inbox_2 holds the second message of the Inbox mbox, which is Two.
            MimeMessage second = MimeMessage.Load(System.IO.Path.Combine(output, "src/Inbox/Inbox_2.eml"));
            Assert.Equal("Two", second.Subject);
            Assert.Contains("Body two", second.TextBody);
        }

        [Fact]
        public void EmlAsPdfNamesGiveEveryMessageItsOwnFile()
        {
            string output = Run(4);
            // Format 4 runs with the professional edition, since Run turns it on above 3; five
            // files ending in .eml.pdf mean every message got its own name.
            Assert.Equal(5, Files(output, "*.eml.pdf").Length);
        }

        [Fact]
        public void MboxHoldsEveryMessageInOneFile()
        {
            string output = Run(5);
            string[] subjects;
            // out.mbx in the output folder holds all five messages. The parser reads them one
            // after another in mbox form until the stream ends, and the subjects are sorted so
            // that the order they were written in is not tested.
            using (var stream = File.OpenRead(System.IO.Path.Combine(output, "out.mbx")))
            {
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                var list = new System.Collections.Generic.List<string>();
                while (!parser.IsEndOfStream)
                    list.Add(parser.ParseMessage().Subject);
                subjects = list.OrderBy(s => s).ToArray();
            }
            Assert.Equal(new[] { "Five", "Four", "One", "Three", "Two" }, subjects);
        }

        [Fact]
        public void HtmlPagesShowHeadersAndBody()
        {
            string output = Run(6);
            string page = File.ReadAllText(System.IO.Path.Combine(output, "src/Sub.sbd/Work/Work.html"));
            // The header table markup is matched literally, so any change to the page layout fails
            // this check.
            Assert.Contains("<b>Subject</b></td><td height='20'>Three", page);
            // The attachment list shows each name followed by a semicolon.
            Assert.Contains("notes.txt;", page);
            Assert.Contains("Body three", page);
            Assert.Equal(5, Files(output, "*.html").Length);
        }

        [Fact]
        public void PdfEmbedsTheAttachments()
        {
            string output = Run(7);
            Assert.Equal(new[] { "src/Inbox/Inbox.pdf", "src/Inbox/Inbox_2.pdf", "src/Single.pdf", "src/Sub.sbd/Work/Work.pdf", "src/Sub.sbd/Work/Work_2.pdf" }, Files(output, "*.pdf"));
            string file = System.IO.Path.Combine(output, "src/Sub.sbd/Work/Work.pdf");
            Assert.Contains("Body three", PdfText(file));
            // The file is searched as ASCII text for the /EmbeddedFile key and for the
            // attachment's name, without parsing the PDF.
            Assert.Contains("/EmbeddedFile", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file)));
            Assert.Contains("notes.txt", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file)));
        }

        [Fact]
        public void MhtmlKeepsPageAndAttachment()
        {
            string output = Run(8);
            MimeMessage page = MimeMessage.Load(System.IO.Path.Combine(output, "src/Sub.sbd/Work/Work.mhtml"));
            // A multipart/related body is the MHTML form. The attachment is found by the file name
            // in its Content-Disposition.
            Assert.IsType<MultipartRelated>(page.Body);
            Assert.Contains("Body three", page.HtmlBody);
            Assert.Contains(page.BodyParts, p => p.ContentDisposition != null && p.ContentDisposition.FileName == "notes.txt");
        }

        [Fact]
        public void PrintedPdfShowsTheMessage()
        {
            string output = Run(9);
            Assert.Equal(5, Files(output, "*.pdf").Length);
            string text = PdfText(System.IO.Path.Combine(output, "src/Sub.sbd/Work/Work.pdf"));
            Assert.Contains("Three", text);
            Assert.Contains("Body three", text);
            // This format also saves attachments as files in an ATTACHMENTS folder beside the PDF.
            Assert.True(File.Exists(System.IO.Path.Combine(output, "src/Sub.sbd/Work/ATTACHMENTS/notes.txt")));
        }

        [Fact]
        public void DocHoldsTheMessageAsHtml()
        {
            string output = Run(10);
            Assert.Equal(5, Files(output, "*.doc").Length);
            // The .doc holds the HTML as it is, so the body text can be found by reading the file
            // as plain text.
            Assert.Contains("Body five", File.ReadAllText(System.IO.Path.Combine(output, "src/Single.doc")));
        }

        [Fact]
        public void DocxHoldsTheMessageText()
        {
            string output = Run(11);
            Assert.Equal(5, Files(output, "*.docx").Length);
            using (var doc = WordprocessingDocument.Open(System.IO.Path.Combine(output, "src/Single.docx"), false))
            {
                // InnerText joins all the paragraphs, so subject and body are found wherever they
                // fall.
                string text = doc.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Five", text);
                Assert.Contains("Body five", text);
            }
        }

        [Fact]
        public void FilesThatFailAreCountedInTheSummary()
        {
            // EML (3) and DOC (10) each run in their own root with a blocked output folder;
            // professional is on for both, as Run would set it for 10.
            foreach (int format in new[] { 3, 10 })
            {
                string root = Root + format + "-failed";
                using (var driver = new FormDriver(professional: true))
                {
                    driver.BrowseSource(FormDriver.WriteSource(root));
                    // A file stands where the output folder of Sub.sbd goes.
                    Directory.CreateDirectory(System.IO.Path.Combine(root, "out", "src"));
                    // This has to happen after BrowseSource, because WriteSource deletes the whole
                    // root. The Work mbox counts as one failed file, though it holds two messages.
                    File.WriteAllText(System.IO.Path.Combine(root, "out", "src", "Sub.sbd"), "");
                    driver.Convert(System.IO.Path.Combine(root, "out"), format);
                    // The summary is the last line of a message box text, after a line break.
                    Assert.Contains(driver.Messages, m => m.EndsWith("\n1 file(s) or message(s) could not be converted."));
                }
            }
        }

        [Fact]
        public void NamingOptionsBuildNamesFromNumberOrMessageFields()
        {
            // Naming option 10 numbers the files: Single.eml becomes 0, and the messages of each
            // mbox count from 1 within their own folder.
            Assert.Equal(new[] { "src/0.eml", "src/Inbox/1.eml", "src/Inbox/2.eml", "src/Sub.sbd/Work/1.eml", "src/Sub.sbd/Work/2.eml" }, Files(Run(3, 10), "*.eml"));
            // Option 1 joins subject and date: message One, dated Tue, 5 Mar 2024, becomes
            // One_5-3-2024, with day and month written without leading zeros.
            Assert.Contains("src/Inbox/One_5-3-2024.eml", Files(Run(3, 1), "*.eml"));
        }
    }
}
