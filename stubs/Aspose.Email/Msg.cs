// Stand-in for the paid Aspose.Email library (not served): Outlook MSG files written with MsgKit
// and read back with MsgReader.
using System.IO;
using MimeKit;
using MsgKit.Enums;

namespace Aspose.Email.Mail
{
    static class MsgFile
    {
        internal static void Write(MailMessage mail, string path)
        {
            MimeMessage m = mail.Message;
            MailboxAddress from = m.From.Mailboxes.FirstOrDefaultAddress();
            using (var email = new MsgKit.Email(new MsgKit.Sender(from.Address, from.Name), m.Subject ?? string.Empty))
            {
                foreach (MailboxAddress a in m.To.Mailboxes) email.Recipients.AddTo(a.Address, a.Name);
                foreach (MailboxAddress a in m.Cc.Mailboxes) email.Recipients.AddCc(a.Address, a.Name);
                foreach (MailboxAddress a in m.Bcc.Mailboxes) email.Recipients.AddBcc(a.Address, a.Name);
                email.SentOn = m.Date.UtcDateTime;
                email.BodyText = m.TextBody ?? string.Empty;
                email.BodyHtml = m.HtmlBody ?? mail.HtmlBody;
                foreach (Attachment attachment in mail.Attachments)
                {
                    var data = new MemoryStream();
                    attachment.Part.Content.DecodeTo(data);
                    data.Position = 0;
                    email.Attachments.Add(data, attachment.Name);
                }
                email.Save(path);
            }
        }

        internal static MailMessage Read(string path)
        {
            using (var msg = new MsgReader.Outlook.Storage.Message(path))
            {
                var builder = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
                var m = new MimeMessage();
                m.Subject = msg.Subject;
                if (msg.Sender != null)
                    m.From.Add(new MailboxAddress(msg.Sender.DisplayName, msg.Sender.Email ?? string.Empty));
                foreach (var r in msg.Recipients)
                {
                    var address = new MailboxAddress(r.DisplayName, r.Email ?? string.Empty);
                    if (r.Type == MsgReader.Outlook.RecipientType.Cc) m.Cc.Add(address);
                    else if (r.Type == MsgReader.Outlook.RecipientType.Bcc) m.Bcc.Add(address);
                    else m.To.Add(address);
                }
                if (msg.SentOn.HasValue)
                    m.Date = msg.SentOn.Value;
                foreach (var item in msg.Attachments)
                {
                    var attachment = item as MsgReader.Outlook.Storage.Attachment;
                    // Only MsgReader Storage.Attachment items are kept, so attached messages are
                    // dropped in this stub; Aspose.Email loads those as attachments too.
                    if (attachment != null)
                        builder.Attachments.Add(attachment.FileName, attachment.Data);
                }
                m.Body = builder.ToMessageBody();
                return new MailMessage(m);
            }
        }

        static MailboxAddress FirstOrDefaultAddress(this System.Collections.Generic.IEnumerable<MailboxAddress> list)
        {
            foreach (MailboxAddress a in list) return a;
            return new MailboxAddress(string.Empty, string.Empty);
        }
    }
}
