/*
 * Exports the shared test report to a PDF file and checks the file's raw text. The checks cover
 * the header and trailer, every cross-reference offset landing on its object, the page count and
 * size, and each page stream holding the header, the footer, its page number and the long text
 * without loss. A second test runs one image command on a page and checks the placement matrix it
 * writes.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pelvafen.GdiReport;
using Pelvafen.Pdf;
using Xunit;

public class PdfTests
{
    [Fact]
    public void ReportExportsToAPdfFileWithItsPagesAndText()
    {
        Report report = ReportTests.Build();
        ReportPageInfo info = ReportTests.Page();
        pdfDocument pdf = new pdfDocument();
        int pages = 0;
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            bool more = true;
            // Pages are added until DrawToPDF reports nothing more, capped at 50 so a report that
            // never finishes still ends the loop.
            while (more && pages < 50)
            {
                // Each page is the report page size times DrawCommand.PdfScale; the MediaBox check
                // below expects 400 by 500 to become 288 by 360.
                pdfPage page = pdf.addPage((int)(info.PageSize.Width * DrawCommand.PdfScale), (int)(info.PageSize.Height * DrawCommand.PdfScale));
                more = report.DrawToPDF(page, g, 100, info, pdf, true);
                pages++;
            }
        }
        string file = Path.GetTempFileName();
        pdf.createPDF(file);
        byte[] bytes = File.ReadAllBytes(file);
        File.Delete(file);
        // The cross-reference offsets are used below as string indexes, which only works if each
        // byte decodes to exactly one character.
        string text = Encoding.GetEncoding(28591).GetString(bytes);

        Assert.StartsWith("%PDF-1.4", text);
        Assert.EndsWith("%%EOF\n", text);
        // Every entry of the cross-reference table points at its object.
        int xref = int.Parse(Regex.Match(text, @"startxref\n(\d+)").Groups[1].Value);
        Assert.StartsWith("xref\n", text.Substring(xref));
        MatchCollection offsets = Regex.Matches(text.Substring(xref), @"(\d{10}) 00000 n ");
        // The table must hold four objects plus two per page, numbered from 1 in table order.
        Assert.Equal(3 + 1 + 2 * pages, offsets.Count);
        for (int i = 0; i < offsets.Count; i++)
            Assert.StartsWith((i + 1) + " 0 obj", text.Substring(int.Parse(offsets[i].Groups[1].Value)));
        Assert.Contains("/Count " + pages + " >>", text);
        Assert.Contains("/MediaBox [0 0 288 360]", text);
        // The 60 by 40 image is expected at 43 by 28, the same 288/400 ratio with the fractions
        // dropped.
        Assert.Contains("/Subtype /Image /Width 43 /Height 28", text);

        // Each page carries the header, the footer and its number; the text is all there.
        string[] streams = Regex.Matches(text, @"stream\n(.*?)\nendstream", RegexOptions.Singleline)
            .Cast<Match>().Select(m => m.Groups[1].Value).Where(s => s.Contains(" Tj ")).ToArray();
        Assert.Equal(pages, streams.Length);
        for (int i = 0; i < pages; i++)
        {
            Assert.Contains("(Head) Tj", streams[i]);
            Assert.Contains("(Foot) Tj", streams[i]);
            Assert.Contains("(" + (i + 1) + ") Tj", streams[i]);
        }
        // Rectangle fill, line stroke and image placement operators must each appear on at least
        // one page.
        Assert.Contains(streams, s => s.Contains(" re f Q"));
        Assert.Contains(streams, s => s.Contains(" l S Q"));
        Assert.Contains(streams, s => s.Contains(" cm /Im1 Do Q"));
        // Text pieces are trimmed and joined with single spaces, so it does not matter which side
        // of a space a page break falls.
        string words = string.Join(" ", Regex.Matches(text, @"\((word[^)]*)\) Tj").Cast<Match>().Select(m => m.Groups[1].Value.Trim()));
        Assert.Equal(ReportTests.LongText, words);
        // The last group row shows that the data rows are exported too.
        Assert.Contains("(Customer 60) Tj", text);
    }

    [Fact]
    public void PdfImageTakesItsDestinationPlaceAndSize()
    {
        // A 400 by 100 source whose lower half is drawn into a 200 by 25 box; the 100 units of x
        // become 72 points.
        Bitmap image = new Bitmap(400, 100);
        DrawImageCommand cmd = new DrawImageCommand();
        cmd.Image = image;
        // The lower half of the image, drawn at half its size.
        cmd.SrcRectangle = new RectangleF(0, 50, 400, 50);
        cmd.DestRectangle = new RectangleF(100, 200, 200, 25);
        pdfDocument pdf = new pdfDocument();
        pdfPage page = pdf.addPage(288, 360);

        using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
            cmd.Execute(page, ReportTests.Page(), pdf, g);

        // 200 by 25 units are 144 by 18 points, placed with their bottom at 500 - 225 units.
        Assert.Matches(@"^q 144 0 0 18 72 198 cm /Im1 Do Q", page.Content.ToString());
    }
}
