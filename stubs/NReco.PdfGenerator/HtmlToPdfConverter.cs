// Stand-in for NReco.PdfGenerator (not served; it wraps an outside HTML renderer): the HTML file is
// laid out by HtmlRenderer.PdfSharp and written as a PDF at the given path.
using System.IO;
using PdfSharp;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            Stubs.Fonts.UnixFontResolver.Install();
            TheArtOfDev.HtmlRenderer.PdfSharp.PdfGenerator.GeneratePdf(File.ReadAllText(htmlFilePath), PageSize.A4).Save(outputPdfFilePath);
        }
    }
}
