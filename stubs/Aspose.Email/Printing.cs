// Stand-in for the renderer in the paid Aspose.Email library (not served): the message's HTML is
// laid out by HtmlRenderer.PdfSharp and written as a PDF at the given path.
using Aspose.Email.Mail;
using PdfSharp;
using TheArtOfDev.HtmlRenderer.PdfSharp;

namespace Aspose.Email.Printing
{
    public enum PrintFormat { Pdf }
    public enum MessageFormattingFlags { None }

    public class MailPrinter
    {
        public MessageFormattingFlags FormattingFlags { get; set; }

        public void Print(MailMessage message, string path, PrintFormat format)
        {
            Stubs.Fonts.UnixFontResolver.Install();
            PdfGenerator.GeneratePdf(message.HtmlBody, PageSize.A4).Save(path);
        }
    }
}
