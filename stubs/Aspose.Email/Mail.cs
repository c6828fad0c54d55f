// Stand-in for the paid Aspose.Email library (not served): the message type, its save options and
// attachments that src/ calls, doing the real work through MimeKit, MsgKit and MsgReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>The addresses of one header field.</summary>
    public class MailAddressCollection
    {
        /// <summary>
        /// Only the count and the header text are given in this stub, unlike the Aspose collection,
        /// which also lists each of its MailAddress items.
        /// </summary>
        internal readonly InternetAddressList List;
        internal MailAddressCollection(InternetAddressList list) { List = list; }
        public int Count { get { return List.Count; } }
        public override string ToString() { return List.ToString(); }
    }
}

namespace Aspose.Email.Mail
{
    public class SaveOptions
    {
        public static readonly SaveOptions DefaultEml = new SaveOptions();
        public static readonly SaveOptions DefaultMsgUnicode = new SaveOptions();
        public static readonly SaveOptions DefaultHtml = new SaveOptions();
        public static readonly SaveOptions DefaultMhtml = new SaveOptions();
    }

    public class Attachment
    {
        internal readonly MimePart Part;
        internal Attachment(MimePart part) { Part = part; }
        public string Name { get { return Part.FileName ?? "attachment"; } }
        public void Save(string path)
        {
            using (var stream = File.Create(path))
                Part.Content.DecodeTo(stream);
        }
    }

    public class MailMessage
    {
        internal readonly MimeMessage Message;
        internal MailMessage(MimeMessage message) { Message = message; }

        public string Subject { get { return Message.Subject; } set { Message.Subject = value; } }
        public Aspose.Email.MailAddressCollection From { get { return new Aspose.Email.MailAddressCollection(Message.From); } }
        public Aspose.Email.MailAddressCollection To { get { return new Aspose.Email.MailAddressCollection(Message.To); } }
        public Aspose.Email.MailAddressCollection CC { get { return new Aspose.Email.MailAddressCollection(Message.Cc); } }
        public Aspose.Email.MailAddressCollection Bcc { get { return new Aspose.Email.MailAddressCollection(Message.Bcc); } }
        public DateTime Date { get { return Message.Date.DateTime; } }

        public List<Attachment> Attachments
        {
            get { return Message.Attachments.OfType<MimePart>().Select(p => new Attachment(p)).ToList(); }
        }

        /// <summary>The HTML body; a plain-text message gives its text as HTML. Setting it keeps the attachments.</summary>
        public string HtmlBody
        {
            get
            {
                if (Message.HtmlBody != null)
                    return Message.HtmlBody;
                return "<pre>" + WebUtility.HtmlEncode(Message.TextBody ?? string.Empty) + "</pre>";
            }
            set
            {
                var builder = new BodyBuilder { HtmlBody = value };
                foreach (var part in Message.Attachments)
                    builder.Attachments.Add(part);
                Message.Body = builder.ToMessageBody();
            }
        }

        /// <summary>Loads an EML file, or an Outlook MSG file (found by its compound-file signature).</summary>
        public static MailMessage Load(string path)
        {
            byte[] head = new byte[4];
            using (var stream = File.OpenRead(path))
                stream.Read(head, 0, 4);
            if (head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
                return MsgFile.Read(path);
            return new MailMessage(MimeMessage.Load(path));
        }

        public void Save(string path, SaveOptions options)
        {
            if (options == SaveOptions.DefaultMsgUnicode)
                MsgFile.Write(this, path);
            else if (options == SaveOptions.DefaultHtml)
                File.WriteAllText(path, HtmlBody);
            else if (options == SaveOptions.DefaultMhtml)
            {
                // MHTML: the headers with the HTML page as root of a multipart/related body.
                var page = new MimeMessage();
                page.From.AddRange(Message.From);
                page.To.AddRange(Message.To);
                page.Cc.AddRange(Message.Cc);
                page.Subject = Message.Subject;
                page.Date = Message.Date;
                var related = new MultipartRelated();
                related.Add(new TextPart("html") { Text = HtmlBody });
                foreach (var part in Message.Attachments)
                    related.Add(part);
                page.Body = related;
                page.WriteTo(path);
            }
            else
                Message.WriteTo(path);
        }
    }
}
