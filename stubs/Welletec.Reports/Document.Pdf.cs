// Part of the stand-in for the maker's report document (Welletec.Reports.Document): its PDF output,
// written with PDFsharp (NuGet PDFsharp) in the Segoe WP font that the package ships, so no system
// font is needed. Each document page becomes an A4 page with its elements' text lines.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Welletec.Reports;

public partial class Document
{
    private const double Margin = 40;
    private const double LineHeight = 14;

    static Document()
    {
        // PDFsharp finds no fonts by itself on this platform; the resolver is set once per process.
        GlobalFontSettings.FontResolver ??= new PackagedFontResolver();
    }

    /// <summary>Writes the document as PDF; the stream stays open.</summary>
    public void ToPdf(Stream stream)
    {
        using var pdf = new PdfDocument();
        pdf.Info.Title = Description.Name;
        var font = new XFont(PackagedFontResolver.FamilyName, 10);

        for (var i = 0; i < Pages.Count; i++)
        {
            var pdfPage = pdf.AddPage();
            pdfPage.Size = PdfSharp.PageSize.A4;
            using var graphics = XGraphics.FromPdfPage(pdfPage);

            var y = Margin;
            foreach (var line in Pages[i].Elements.SelectMany(element => (element.Text ?? string.Empty).Split('\n')))
            {
                graphics.DrawString(line.TrimEnd('\r'), font, XBrushes.Black, new XPoint(Margin, y), XStringFormats.TopLeft);
                y += LineHeight;
            }

            graphics.DrawString((i + 1).ToString(), font, XBrushes.Black,
                new XPoint(pdfPage.Width.Point - Margin, pdfPage.Height.Point - Margin), XStringFormats.BottomRight);
        }

        // A PDF needs at least one page.
        if (pdf.PageCount == 0)
            pdf.AddPage();

        pdf.Save(stream, false);
    }

    /// <summary>Gives PDFsharp the Segoe WP font of its PdfSharp.WPFonts assembly for every family.</summary>
    private sealed class PackagedFontResolver : IFontResolver
    {
        internal const string FamilyName = "Segoe WP";

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new("SegoeWP");

        public byte[] GetFont(string faceName) => PdfSharp.WPFonts.FontDataHelper.SegoeWP;
    }
}
