// Stand-in for the paid Aspose.Email library (not served): the MAPI form of a message, built from
// a MailMessage's fields, and the interpretor that turns it back into a MailMessage (MimeKit).
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mail;
using MimeKit;

namespace Aspose.Email.Outlook
{
    public class MapiAttachment
    {
        internal byte[] Data;
        public string LongFileName { get; internal set; }
        public string DisplayName { get; internal set; }
        public string FileName { get; internal set; }
        public void Save(string path) { File.WriteAllBytes(path, Data); }
    }

    public class MapiMessage
    {
        internal string Subject, BodyText, BodyHtml;
        internal InternetAddressList From = new InternetAddressList(), To = new InternetAddressList(), Cc = new InternetAddressList(), Bcc = new InternetAddressList();
        internal DateTimeOffset Date;
        public string MessageClass { get { return "IPM.Note"; } }
        public List<MapiAttachment> Attachments { get; private set; }

        public static MapiMessage FromMailMessage(MailMessage mail)
        {
            MimeMessage m = mail.Message;
            var msg = new MapiMessage { Subject = m.Subject, BodyText = m.TextBody, BodyHtml = m.HtmlBody, Date = m.Date, Attachments = new List<MapiAttachment>() };
            msg.From.AddRange(m.From); msg.To.AddRange(m.To); msg.Cc.AddRange(m.Cc); msg.Bcc.AddRange(m.Bcc);
            foreach (Attachment attachment in mail.Attachments)
            {
                var data = new MemoryStream();
                attachment.Part.Content.DecodeTo(data);
                msg.Attachments.Add(new MapiAttachment { LongFileName = attachment.Name, DisplayName = attachment.Name, FileName = attachment.Name, Data = data.ToArray() });
            }
            return msg;
        }
    }

    public class MailMessageInterpretor
    {
        public MailMessage Interpret(MapiMessage msg)
        {
            var m = new MimeMessage { Subject = msg.Subject ?? string.Empty, Date = msg.Date };
            m.From.AddRange(msg.From); m.To.AddRange(msg.To); m.Cc.AddRange(msg.Cc); m.Bcc.AddRange(msg.Bcc);
            var builder = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
            foreach (MapiAttachment attachment in msg.Attachments)
                builder.Attachments.Add(attachment.LongFileName, attachment.Data);
            m.Body = builder.ToMessageBody();
            return new MailMessage(m);
        }
    }

    public class MailMessageInterpretorFactory
    {
        public static readonly MailMessageInterpretorFactory Instance = new MailMessageInterpretorFactory();
        /// <summary>
        /// This stub ignores messageClass and always returns a MailMessageInterpretor; Aspose.Email
        /// picks the interpretor by message class.
        /// </summary>
        public MailMessageInterpretor GetIntepretor(string messageClass) { return new MailMessageInterpretor(); }
    }
}
