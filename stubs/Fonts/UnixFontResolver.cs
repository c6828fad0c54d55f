// Part of the stand-ins that render HTML to PDF with HtmlRenderer.PdfSharp: PDFsharp reads font
// files through Windows GDI, which Mono lacks, so away from Windows every font is served from the
// DejaVu files that fontconfig installs. Compiled into each stand-in that renders.
using System;
using System.IO;
using PdfSharp.Fonts;

namespace Stubs.Fonts
{
    class UnixFontResolver : IFontResolver
    {
        /// <summary>Sets the resolver before the first PDF is laid out, once for all the stand-ins; nothing on Windows.</summary>
        public static void Install()
        {
            lock (typeof(GlobalFontSettings))
            {
                if (GlobalFontSettings.FontResolver == null && Environment.OSVersion.Platform == PlatformID.Unix)
                    GlobalFontSettings.FontResolver = new UnixFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            bool mono = familyName.IndexOf("mono", StringComparison.OrdinalIgnoreCase) >= 0 || familyName.IndexOf("courier", StringComparison.OrdinalIgnoreCase) >= 0;
            string style = isBold ? (isItalic ? "-BoldOblique" : "-Bold") : (isItalic ? "-Oblique" : "");
            return new FontResolverInfo((mono ? "DejaVuSansMono" : "DejaVuSans") + style);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (string file in Directory.GetFiles("/usr/share/fonts", faceName + ".ttf", SearchOption.AllDirectories))
                return File.ReadAllBytes(file);
            return File.ReadAllBytes(Directory.GetFiles("/usr/share/fonts", "DejaVuSans.ttf", SearchOption.AllDirectories)[0]);
        }
    }
}
