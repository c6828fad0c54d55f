// Stand-in for the paid Aspose.Email library (not served): mboxrd reading and writing. Messages
// are parsed and written by MimeKit; this file only splits and escapes the mbox "From " lines.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mail;
using MimeKit;

namespace Aspose.Email.Formats.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);
        readonly StreamReader reader;
        string fromLine;

        /// <summary>
        /// leaveOpen is ignored in this stub. Dispose always disposes the StreamReader, and that
        /// closes the stream. Aspose instead leaves the stream open when leaveOpen is true.
        /// </summary>
        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            reader = new StreamReader(stream, Bytes);
            fromLine = reader.ReadLine();
        }

        /// <summary>The next message, or null at the end or when the file is no mbox.</summary>
        public MailMessage ReadNextMessage()
        {
            if (fromLine == null || !fromLine.StartsWith("From "))
                return null;
            var text = new StringBuilder();
            string line;
            bool blank = false;
            while ((line = reader.ReadLine()) != null && !(blank && line.StartsWith("From ")))
            {
                if (blank) text.Append("\n");
                blank = line.Length == 0;
                if (!blank)
                    text.Append(Regex.IsMatch(line, "^>+From ") ? line.Substring(1) : line).Append("\n");
            }
            fromLine = line;
            return new MailMessage(MimeMessage.Load(new MemoryStream(Bytes.GetBytes(text.ToString()))));
        }

        public void Dispose() { reader.Dispose(); }
    }

    public class MboxrdStorageWriter : IDisposable
    {
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);
        readonly StreamWriter writer;

        public MboxrdStorageWriter(string path, bool leaveOpen)
        {
            writer = new StreamWriter(File.Create(path), Bytes);
        }

        public void WriteMessage(MailMessage message)
        {
            var data = new MemoryStream();
            message.Message.WriteTo(FormatOptions.Default, data);
            string sender = "MAILER-DAEMON";
            foreach (MailboxAddress a in message.Message.From.Mailboxes) { sender = a.Address; break; }
            writer.Write("From " + sender + " " + message.Message.Date.UtcDateTime.ToString("ddd MMM d HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\n");
            foreach (string line in Bytes.GetString(data.ToArray()).Replace("\r\n", "\n").Split('\n'))
                writer.Write((Regex.IsMatch(line, "^>*From ") ? ">" + line : line) + "\n");
            writer.Write("\n");
        }

        public void Dispose() { writer.Dispose(); }
    }
}
