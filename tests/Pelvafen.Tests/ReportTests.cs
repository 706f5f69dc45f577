/*
 * Builds a sample report, then either draws it page by page into bitmaps or collects its draw
 * commands. The tests check paging, headers and footers, the watermark, saving and loading, groups
 * made from a DataTable, cells split over pages, and border lines. Build, Page and LongText are
 * shared with the PDF tests. A cell keeps state between GetDrawCommands calls: each call continues
 * where the last stopped and reports through more whether anything is left. ResetStates starts the
 * cell over, so tests that reuse a cell call it between passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Pelvafen.GdiReport;
using Xunit;

public class ReportTests
{
    /// <summary>
    /// Four hundred distinct words, word1 to word400, so any lost or repeated piece shows up in
    /// string comparisons.
    /// </summary>
    internal static readonly string LongText = string.Join(" ", Enumerable.Range(1, 400).Select(i => "word" + i));

    internal static ReportPageInfo Page()
    {
        // A 400 by 500 page whose margin box leaves 20 units at each side and 40 at the top and
        // bottom.
        return new ReportPageInfo(new SizeF(400, 500), new RectangleF(20, 40, 360, 420));
    }

    internal static DataTable Customers(int count)
    {
        DataTable t = new DataTable("Customers");
        t.Columns.Add("Id", typeof(int));
        t.Columns.Add("Name", typeof(string));
        for (int i = 1; i <= count; i++)
            t.Rows.Add(i, "Customer " + i);
        return t;
    }

    // A report whose content holds a text longer than a page, an image, a bordered table with
    // percentage widths and a group of 60 data rows.
    internal static Report Build()
    {
        Report report = new Report();
        report.PageHeader.Text = "Head";
        report.PageFooter.Text = "Foot";
        ReportCell body = report.Content;
        body.Text = LongText;
        Bitmap image = new Bitmap(60, 40);
        using (Graphics g = Graphics.FromImage(image))
            g.Clear(Color.Red);
        body.Image = image;
        body.Table = new ReportTable();
        for (int i = 1; i <= 8; i++)
        {
            ReportRow row = new ReportRow();
            foreach (int width in new[] { 30, 70 })
            {
                ReportCell cell = new ReportCell();
                cell.Text = "Cell " + i + "/" + width;
                cell.Width = width;
                cell.SetBorders(1);
                row.Cells.Add(cell);
            }
            body.Table.Rows.Add(row);
        }
        body.Group = new ReportGroup(Customers(60));
        return report;
    }

    internal static List<Bitmap> DrawPages(Report report)
    {
        List<Bitmap> pages = new List<Bitmap>();
        bool more = true;
        // Drawing goes on while the report says more follows, capped at 50 pages. Each page is
        // cleared to white first, so the dark checks see only what was drawn.
        while (more && pages.Count < 50)
        {
            Bitmap bmp = new Bitmap(400, 500);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                more = report.DrawToGraphics(g, Page());
            }
            pages.Add(bmp);
        }
        return pages;
    }

    static bool AnyDark(Bitmap bmp, int top, int bottom)
    {
        // Checks rows from top up to, but not including, bottom.
        for (int y = top; y < bottom; y++)
            for (int x = 0; x < bmp.Width; x++)
                if (Pixels.Dark(bmp.GetPixel(x, y)))
                    return true;
        return false;
    }

    // Texts of the commands that a cell gives page after page until it is finished.
    static List<List<string>> TextsByPage(ReportCell cell, RectangleF rect)
    {
        List<List<string>> pages = new List<List<string>>();
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            bool more = true;
            // Every call gets the same rectangle, as if each were a fresh page, and the returned
            // next rectangle is ignored; the 50-call cap stops a cell that never finishes.
            while (more && pages.Count < 50)
            {
                RectangleF next;
                ArrayList cmds = cell.GetDrawCommands(g, Page(), rect, 100, out next, out more);
                pages.Add(cmds.OfType<DrawTextCommand>().Select(c => c.Text).ToList());
            }
        }
        return pages;
    }

    [Fact]
    public void ReportDrawsPageByPageWithHeaderFooterAndWatermark()
    {
        Report report = Build();
        List<Bitmap> pages = DrawPages(report);

        // Staying under 50 shows the drawing ended on its own rather than at the cap.
        Assert.InRange(pages.Count, 3, 49);
        Assert.Equal(pages.Count, report.PagePrinted);
        foreach (Bitmap page in pages)
        {
            // The bands 0 to 40 and 460 to 500 are the top and bottom margins of Page().
            Assert.True(AnyDark(page, 0, 40), "header");
            Assert.True(AnyDark(page, 460, 500), "footer");
        }
        // The trial edition's watermark is drawn from page two on.
        Assert.True(Pixels.Count(pages[0], Color.LightGray) < 200);
        Assert.True(Pixels.Count(pages[1], Color.LightGray) > 1000);
    }

    [Fact]
    public void GroupFromDataTableHasHeaderRowsAndFooter()
    {
        DataTable table = Customers(3);
        // A null name must turn into empty text, which makes the joined row "2 ".
        table.Rows[1]["Name"] = DBNull.Value;
        ReportGroup group = new ReportGroup(table);

        Assert.Equal(new[] { "Id", "Name" }, group.Header.Table.Rows[0].Cells.Cast<ReportCell>().Select(c => c.Text));
        Assert.Equal(new[] { "Id", "Name" }, group.Footer.Table.Rows[0].Cells.Cast<ReportCell>().Select(c => c.Text));
        Assert.Equal(new[] { "1 Customer 1", "2 ", "3 Customer 3" },
            group.Content.Table.Rows.Cast<ReportRow>().Select(r => r.Cells[0].Text + " " + r.Cells[1].Text));
        Assert.Equal(Color.Silver, group.Header.Table.Rows[0].Cells[0].BackgroundColor);

        // A template cell whose name is no column keeps its own text.
        ReportRow template = new ReportRow();
        ReportCell missing = new ReportCell();
        missing.Name = "Missing";
        missing.Text = "n/a";
        template.Cells.Add(missing);
        group = new ReportGroup(table, template);
        Assert.All(group.Content.Table.Rows.Cast<ReportRow>(), r => Assert.Equal("n/a", r.Cells[0].Text));
    }

    [Fact]
    public void SavedReportDrawsTheSamePages()
    {
        Report report = Build();
        MemoryStream xml = new MemoryStream();
        report.SaveToDataSet().WriteXml(xml);
        ReportData data = new ReportData();
        // The XML is read into a fresh ReportData, and the report is rebuilt from it.
        data.ReadXml(new MemoryStream(xml.ToArray()));
        Report loaded = new Report(data);

        List<Bitmap> before = DrawPages(report);
        List<Bitmap> after = DrawPages(loaded);
        Assert.Equal(before.Count, after.Count);
        // Every page must match pixel for pixel, so anything lost in saving shows on the page that
        // draws it.
        for (int i = 0; i < before.Count; i++)
            Assert.True(Pixels.Same(before[i], after[i]), "page " + (i + 1));
    }

    [Fact]
    public void CellSplitsOverPagesWithNothingLostOrRepeated()
    {
        ReportCell cell = Build().Content;
        RectangleF page = Page().MarginBounds;
        List<List<string>> pages = TextsByPage(cell, page);
        List<string> all = pages.SelectMany(p => p).ToList();

        Assert.True(pages.Count > 2);
        Assert.True(pages[0].Count == 1 && pages[0][0].Length < LongText.Length, "the text goes on on page two");
        // The pieces are joined without separators and must rebuild LongText exactly, so the
        // spaces at split points must appear exactly once across the pieces.
        Assert.Equal(LongText, string.Concat(all.Where(t => t.StartsWith("word"))));
        // Each table cell and each group row must appear exactly once over all pages. In the check
        // below, each page with customer rows needs two "Id" texts; the group's header and footer
        // both hold the column names, as the group test checks.
        for (int i = 1; i <= 8; i++)
            Assert.Single(all, "Cell " + i + "/70");
        for (int i = 1; i <= 60; i++)
            Assert.Single(all, "Customer " + i);
        // The group's header row comes again on each page the group's rows go on to.
        Assert.Equal(pages.Count(p => p.Any(t => t.StartsWith("Customer"))), all.Count(t => t == "Id") / 2);

        // A finished cell gives nothing until its states are reset.
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            RectangleF next;
            bool more;
            // The finished cell gives no commands and returns the whole rectangle as next, having
            // used none of it.
            Assert.Empty(cell.GetDrawCommands(g, Page(), page, 100, out next, out more));
            Assert.Equal(page, next);
            cell.ResetStates();
            Assert.NotEmpty(cell.GetDrawCommands(g, Page(), page, 100, out next, out more));
        }
    }

    [Fact]
    public void RowThatDoesNotFitIsDeferredWhole()
    {
        ReportCell cell = new ReportCell();
        cell.Table = new ReportTable();
        for (int i = 1; i <= 3; i++)
        {
            ReportRow row = new ReportRow();
            ReportCell c = new ReportCell();
            c.Text = "Row" + i + " " + LongText.Substring(0, 40);
            c.SetMargins(5);
            row.Cells.Add(c);
            cell.Table.Rows.Add(row);
        }
        RectangleF full = Page().MarginBounds;
        float rowHeight;
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            RectangleF next;
            bool more;
            cell.GetDrawCommands(g, Page(), full, 100, out next, out more);
            // The first pass lays all three rows on a full page. The rows' texts are the same
            // length, so the height used divided by three is one row's height.
            rowHeight = (full.Height - next.Height) / 3;
            cell.ResetStates();

            // The box holds two and a half rows, and the third row must not be cut. So exactly two
            // texts come out, more is true, and next starts right below row two. For rows 30 high,
            // the box is 75 high and next.Y lands 60 below the top, give or take one.
            ArrayList first = cell.GetDrawCommands(g, Page(), new RectangleF(full.X, full.Y, full.Width, rowHeight * 2.5f), 100, out next, out more);
            Assert.True(more);
            Assert.Equal(2, first.OfType<DrawTextCommand>().Count());
            Assert.InRange(next.Y - full.Y, rowHeight * 2 - 1, rowHeight * 2 + 1);

            // The next call resumes at row three and finishes the table.
            ArrayList second = cell.GetDrawCommands(g, Page(), full, 100, out next, out more);
            Assert.False(more);
            Assert.StartsWith("Row3", second.OfType<DrawTextCommand>().Single().Text);
        }
    }

    [Fact]
    public void LastCellExtendsItsBottomBorderToTheRight()
    {
        ReportCell last = new ReportCell();
        last.Text = "Short";
        // An absolute width of 100 leaves most of the 360-wide margin box to the right of the
        // cell.
        last.WidthSizeMode = ReportCellSizeMode.Absolute;
        last.Width = 100;
        last.BottomBorderWidth = 2;
        last.BottomBorderColor = Color.Red;
        last.RightBorderWidth = 1;
        last.RightBorderColor = Color.Blue;
        last.ExtendBordersToRight = true;
        ReportRow row = new ReportRow();
        row.Cells.Add(last);
        ReportCell cell = new ReportCell();
        cell.Table = new ReportTable();
        cell.Table.Rows.Add(row);
        RectangleF full = Page().MarginBounds;
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            RectangleF next;
            bool more;
            ArrayList cmds = cell.GetDrawCommands(g, Page(), full, 100, out next, out more);
            // Exactly one line may reach the box's right edge: the red bottom border, 2 wide,
            // running from the box's left edge along the row's bottom, where next begins.
            DrawLineCommand line = cmds.OfType<DrawLineCommand>().Single(l => l.Point2.X == full.Right);
            Assert.Equal(Color.Red, line.Color);
            Assert.Equal(2, line.Width);
            Assert.Equal(new PointF(full.X, next.Y), line.Point1);
            Assert.Equal(next.Y, line.Point2.Y);
        }
    }
}
