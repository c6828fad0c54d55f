// Stand-in for SautinSoft.UseOffice, which drives Microsoft Word (a host program that is not
// rebuilt): HTML_to_DOCX writes a real .docx holding the mail's text, HTML_to_DOC writes the HTML
// itself as the .doc, which Word opens.
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection { HTML_to_DOC, HTML_to_DOCX }

        public string Serial;

        public int InitWord()
        {
            return 0;
        }

        public int ConvertFile(string sourcePath, string destPath, eDirection direction)
        {
            string html = File.ReadAllText(sourcePath);
            if (direction == eDirection.HTML_to_DOC)
            {
                File.WriteAllText(destPath, html);
                return 0;
            }
            html = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br[^>]*>|</p>|</div>|</tr>|</h\d>", "\n", RegexOptions.IgnoreCase);
            string text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
            using (WordprocessingDocument doc = WordprocessingDocument.Create(destPath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                Body body = new Body();
                foreach (string line in text.Split('\n'))
                    if (line.Trim().Length > 0)
                        body.AppendChild(new Paragraph(new Run(new Text(line.Trim()))));
                doc.AddMainDocumentPart().Document = new Document(body);
            }
            return 0;
        }

        public int CloseWord()
        {
            return 0;
        }
    }
}
