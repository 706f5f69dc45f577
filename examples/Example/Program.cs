// Runs each job of the library once and writes what it draws and saves into the folder named on
// the command line: three charts, a report of a few pages as PNG, PDF and XML.
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Pelvafen;
using Pelvafen.Drawings;
using Pelvafen.GdiReport;
using Pelvafen.Pdf;

class Program
{
    /// <summary>
    /// The output folder, set once from the first argument in Main and used by every helper that
    /// builds a file path, so the helpers must run only after Main has set it.
    /// </summary>
    static string dir;

    static void Main(string[] args)
    {
        // With no command-line argument, this line throws before any file is written;
        // CreateDirectory does nothing when the folder already exists.
        dir = args[0];
        Directory.CreateDirectory(dir);

        // Job 1: a bar chart with a stacked bar, a hatched bar and a negative value.
        BarChart bar = new BarChart();
        bar.Name = "Sales by region";
        bar.Width = 400;
        bar.XAxisLabel = "Quarter";
        bar.YAxisLabel = "Units";
        bar.YAxisLabelScale = 0;
        BarChartBar north = new BarChartBar("North", Color.SteelBlue, false, true);
        BarChartBar south = new BarChartBar("South", Color.Orange, true, true);
        BarChartBar west = new BarChartBar("West", Color.SeaGreen, HatchStyle.BackwardDiagonal, false, true);
        // Each item's Values is indexed by these bar objects themselves, so the keys used below
        // must be the same instances added here.
        bar.Bars.AddRange(new object[] { north, south, west });
        // Row i is quarter Q(i+1) and column j is North, South, West; sales[1, 2] = -15 is West in
        // Q2, which is the negative value.
        int[,] sales = { { 30, 20, 25 }, { 40, 10, -15 }, { 35, 30, 45 } };
        for (int i = 0; i < 3; i++)
        {
            BarChartItem q = new BarChartItem("Q" + (i + 1));
            q.Values[north] = sales[i, 0];
            q.Values[south] = sales[i, 1];
            q.Values[west] = sales[i, 2];
            bar.Items.Add(q);
        }

        // Job 2: a line chart with two series and a label map for the X axis.
        LineChart line = new LineChart();
        line.Name = "Temperature";
        line.Width = 400;
        line.XAxisLabelScale = 1;
        line.YAxisLabelScale = 0;
        // The points below use X values 0 to 6, one for each of these seven names.
        line.XAxisLabelMap_Positive = new string[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
        LineChartItem day = new LineChartItem("Day", Color.Red, 2, 0.5f, true, true);
        LineChartItem night = new LineChartItem("Night", Color.Blue, 1, 0.5f);
        int[] dayT = { 18, 21, 24, 19, 22, 26, 25 };
        int[] nightT = { 8, 10, -2, 5, 9, 12, 11 };
        for (int i = 0; i < 7; i++)
        {
            // X is the day index and Y is the temperature, so night's -2 on the third day gives
            // the chart a value below zero.
            day.Points.Add(new Point(i, dayT[i]));
            night.Points.Add(new Point(i, nightT[i]));
        }
        line.Items.Add(day);
        line.Items.Add(night);

        // Job 3: a pie chart with an offset and a hatched slice.
        PieChart pie = new PieChart();
        pie.Name = "Market share";
        pie.Width = 400;
        pie.Height = 250;
        // The three fractions 0.45, 0.35 and 0.20 add up to the whole pie. Offset pushes this
        // slice 10 pixels out, and only Rival, made with the hatch-style constructor, is hatched.
        PieChartItem ours = new PieChartItem("Ours", 0.45, Color.Gold);
        ours.Offset = 10;
        pie.Items.Add(ours);
        pie.Items.Add(new PieChartItem("Rival", 0.35, Color.LightBlue, HatchStyle.DiagonalCross));
        pie.Items.Add(new PieChartItem("Others", 0.20, Color.LightGreen));

        // Jobs 4 and 5: each chart is drawn, saved as XML, loaded back and drawn again.
        SaveAndReload(bar, "bar");
        SaveAndReload(line, "line");
        SaveAndReload(pie, "pie");

        // Job 10: the helpers in Lib.
        Color accent = Lib.GetRandomColor(new Random(7));
        Console.WriteLine("Lib: accent " + Lib.GetHTMLColor(accent) + ", text on it " + Lib.GetHTMLColor(Lib.GetContrastColor(accent))
            + ", 347 rounded up to 50s " + Lib.RoundToNearest(347, 50, "ceil")
            + ", vector (0,10)-(10,0) points at " + Lib.GetVectorDegree(new PointF(1, 11), new PointF(11, 1)) + " degrees");

        // Job 6: a report with a page header and footer, a text cell, a table, a chart image and a group.
        Report report = new Report();
        report.Title = "Quarterly report";
        report.PageHeader.Text = "Example Ltd - quarterly report";
        report.PageHeader.Format.Alignment = StringAlignment.Center;
        // The order is left, right, top, bottom, so the header gets only a 1-unit line under it.
        report.PageHeader.SetBorders(0, 0, 0, 1);
        report.PageHeader.SetMargins(0, 0, 20, 5);
        report.PageFooter.Text = "Printed " + new DateTime(2026, 1, 1).ToString("yyyy-MM-dd");
        report.PageFooter.SetMargins(0, 0, 30, 0);

        // The body cell lays out its long text first and then the layout table set at the end,
        // because GetDrawCommands handles Text before Table.
        ReportCell body = report.Content;
        // Forty copies of the sentence make a long paragraph, which exercises line wrapping and,
        // if it does not fit, carrying the text over by textPosition.
        body.Text = "This report shows the sales of the last three quarters. " + Repeat("The figures below are made up for the example. ", 40);
        body.Font = new Font("Tahoma", 10);
        body.SetMargins(0, 0, 0, 10);

        ReportTable table = new ReportTable();
        string[][] cells = { new[] { "Region", "Q1", "Q2", "Q3" }, new[] { "North", "30", "40", "35" }, new[] { "South", "20", "10", "30" }, new[] { "West", "25", "-15", "45" } };
        foreach (string[] values in cells)
        {
            ReportRow row = new ReportRow();
            for (int i = 0; i < values.Length; i++)
            {
                ReportCell c = new ReportCell();
                c.Text = values[i];
                // Both widths are percentages by default: 40 + 3 × 20 = 100, so the region column
                // takes 40 percent and each quarter 20.
                c.Width = i == 0 ? 40 : 20;
                c.SetBorders(1);
                c.SetMargins(3);
                // This is a reference comparison, true only for the first array, so only the
                // header row is shaded.
                if (values == cells[0])
                    c.BackgroundColor = Color.LightSteelBlue;
                row.Cells.Add(c);
            }
            table.Rows.Add(row);
        }
        ReportCell tableCell = new ReportCell();
        tableCell.Table = table;
        tableCell.SetMargins(0, 0, 10, 10);

        // The chart is drawn once into its own bitmap, which the image cell then holds.
        Bitmap chart = new Bitmap(bar.Width, bar.Height);
        using (Graphics g = Graphics.FromImage(chart))
            bar.DrawToGraphics(g);
        ReportCell imageCell = new ReportCell();
        imageCell.Image = chart;
        imageCell.ImageSizeMode = ReportCellImageSizeMode.BestFit;

        // Job 7: a group made from a DataTable.
        DataTable orders = new DataTable("Orders");
        orders.Columns.Add("Order", typeof(int));
        orders.Columns.Add("Customer", typeof(string));
        orders.Columns.Add("Amount", typeof(decimal));
        // For example, row 1 is customer B with 12.5, and row 26 wraps back to A; row 80 has an
        // amount of 1000.0.
        for (int i = 1; i <= 80; i++)
            orders.Rows.Add(i, "Customer " + (char)('A' + i % 26), i * 12.5m);
        ReportCell groupCell = new ReportCell();
        groupCell.Group = new ReportGroup(orders);

        // Each part gets a row of its own with one full-width cell, so the table, image and group
        // stack vertically under the body text.
        ReportTable layout = new ReportTable();
        foreach (ReportCell c in new[] { tableCell, imageCell, groupCell })
        {
            ReportRow r = new ReportRow();
            r.Cells.Add(c);
            layout.Rows.Add(r);
        }
        body.Table = layout;

        // Drawing moves every cell's positions forward and marks the cells Printed, which is why
        // the PDF pass below begins with ResetStates.
        int pages = DrawPages(report, "report");

        // Job 8: the same report exported to PDF, one PDF page per report page.
        report.ResetStates();
        ReportPageInfo info = PageInfo();
        pdfDocument pdf = new pdfDocument();
        // The 1×1 bitmap only supplies a Graphics for measuring text, which the PDF text commands
        // need in order to break lines.
        using (Bitmap measure = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(measure))
        {
            bool more = true;
            while (more)
            {
                // A page is added before each call, and the loop stops when DrawToPDF reports that
                // nothing is left. The report-unit size is turned into PDF units by PdfScale.
                pdfPage page = pdf.addPage((int)(info.PageSize.Width * DrawCommand.PdfScale), (int)(info.PageSize.Height * DrawCommand.PdfScale));
                more = report.DrawToPDF(page, g, 100, info, pdf, true);
            }
        }
        Write(Path.Combine(dir, "report.pdf"), pdf.createPDF);

        // Job 9: the report saved as XML, loaded back and drawn again.
        string xml = Path.Combine(dir, "report.xml");
        // WriteXml is passed as an Action<string>, and Write calls it with the path.
        Write(xml, report.SaveToDataSet().WriteXml);
        ReportData data = new ReportData();
        data.ReadXml(xml);
        // The rebuilt report is made of new cells with fresh states, so it paginates from the
        // start with no reset.
        Report loaded = new Report(data);
        Console.WriteLine("Reloaded report: " + DrawPages(loaded, "report-reloaded") + " pages, as the " + pages + " before");
    }

    static void SaveAndReload(IVectorImage chart, string name)
    {
        DrawChart(chart, name);
        string xml = Path.Combine(dir, name + ".xml");
        Write(xml, chart.SaveToDataSet().WriteXml);
        // Reads the chart back from the XML file just written and draws it under a second name.
        DrawChart(ChartLib.GetChartFromDataSet(xml), name + "-reloaded");
    }

    static void DrawChart(IVectorImage chart, string name)
    {
        using (Bitmap bmp = new Bitmap(chart.Width, chart.Height))
        {
            using (Graphics g = Graphics.FromImage(bmp))
                chart.DrawToGraphics(g, 0, 0);
            // Write runs the lambda at once, inside the using block, so bmp is still alive when it
            // is saved.
            Write(Path.Combine(dir, name + ".png"), f => bmp.Save(f, ImageFormat.Png));
        }
    }

    // An A4 page at 100 report units an inch, with margins of half an inch.
    static ReportPageInfo PageInfo()
    {
        // 827 × 1169 units at 100 units an inch is 8.27 × 11.69 inches. The content rect leaves 50
        // units on the left and right (50 + 727 = 777 of 827) and 80 at the top and bottom (80 +
        // 1009 = 1089 of 1169).
        return new ReportPageInfo(new SizeF(827, 1169), new RectangleF(50, 80, 727, 1009));
    }

    static int DrawPages(Report report, string name)
    {
        ReportPageInfo info = PageInfo();
        int page = 0;
        bool more = true;
        while (more)
        {
            using (Bitmap bmp = new Bitmap((int)info.PageSize.Width, (int)info.PageSize.Height))
            {
                // At 100 dpi one pixel is one report unit, which matches the page size given in
                // pixels.
                bmp.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // A new bitmap starts transparent, so without this clear the PNG would have no
                    // white background.
                    g.Clear(Color.White);
                    // Each pass writes one file, name-1.png, name-2.png and so on, so even a
                    // report that fits on one page gives a single file and a count of 1.
                    more = report.DrawToGraphics(g, info);
                }
                page++;
                Write(Path.Combine(dir, name + "-" + page + ".png"), f => bmp.Save(f, ImageFormat.Png));
            }
        }
        return page;
    }

    static void Write(string file, Action<string> save)
    {
        // If save throws, the exception passes straight up and the "Wrote" line is not printed.
        save(file);
        Console.WriteLine("Wrote " + file);
    }

    static string Repeat(string s, int n)
    {
        // Joins n copies of s; an n of 0 gives an empty string.
        return string.Concat(System.Linq.Enumerable.Repeat(s, n));
    }
}
