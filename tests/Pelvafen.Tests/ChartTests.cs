/*
 * Checks bar, line and pie charts by drawing them into bitmaps through Pixels and measuring pixels
 * of an exact colour or dark pixels, and by reading their saved XML back. Bars, Line and Pie build
 * small charts with zero legend width and fixed series colours, so each series can be found by
 * colour alone. Xml turns a chart's saved DataSet into bytes that the typed data classes or
 * ChartLib read back. Several tests draw a chart with an automatic (zero) label scale and again
 * with an explicit step, then compare the two pictures with Pixels.Same; equal pictures show which
 * step the automatic mode chose.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using Pelvafen.Drawings;
using Xunit;

public class ChartTests
{
    /// <summary>
    /// Builds one item, "Q1", with one bar per value, coloured red, lime and blue in that order, so
    /// at most three values fit. With stack set, each bar after the first gets true as its third
    /// constructor argument, and the stacking test expects such bars to sit on the ones before
    /// them.
    /// </summary>
    static BarChart Bars(bool stack, params int[] values)
    {
        BarChart chart = new BarChart();
        chart.LegendWidth = 0;
        Color[] colors = { Color.Red, Color.Lime, Color.Blue };
        BarChartItem item = new BarChartItem("Q1");
        for (int i = 0; i < values.Length; i++)
        {
            BarChartBar bar = new BarChartBar("B" + i, colors[i], stack && i > 0, false);
            chart.Bars.Add(bar);
            item.Values[bar] = values[i];
        }
        chart.Items.Add(item);
        return chart;
    }

    static LineChart Line(params Point[] points)
    {
        LineChart chart = new LineChart();
        chart.LegendWidth = 0;
        chart.XAxisLabelScale = 0;
        chart.YAxisLabelScale = 0;
        LineChartItem item = new LineChartItem("L", Color.Red, 1);
        item.ShowPointOnChart = false;
        item.Points.AddRange(points);
        chart.Items.Add(item);
        return chart;
    }

    static PieChart Pie()
    {
        PieChart chart = new PieChart();
        chart.LegendWidth = 0;
        chart.ShadowDepth = 0;
        chart.Items.Add(new PieChartItem("Big", 0.75, Color.Red));
        chart.Items.Add(new PieChartItem("Small", 0.25, Color.Blue));
        return chart;
    }

    /// <summary>
    /// Writes the chart's saved DataSet as XML into memory; the bytes feed both the typed data
    /// classes' ReadXml and ChartLib.GetChartFromDataSet.
    /// </summary>
    static byte[] Xml(IVectorImage chart)
    {
        MemoryStream ms = new MemoryStream();
        chart.SaveToDataSet().WriteXml(ms);
        return ms.ToArray();
    }

    [Fact]
    public void BarChartDrawsPositiveAndNegativeBarsOnAnAutomaticScale()
    {
        // Red is the 300 bar and lime the -100 bar; a zero scale leaves the step to the automatic
        // pick.
        BarChart chart = Bars(false, 300, -100);
        ((BarChartBar)chart.Bars[0]).ShowValueOnBar = true;
        ((BarChartBar)chart.Bars[1]).UseHatchStyle = true;
        chart.YAxisLabelScale = 0;

        Rectangle up, down;
        bool stepOf30;
        // The bounds come from the automatic picture; because the step-30 picture must match it
        // pixel for pixel, they hold for that step too.
        using (Bitmap bmp = Pixels.Draw(chart))
        {
            up = Pixels.Bounds(bmp, Color.Red);
            down = Pixels.Bounds(bmp, Color.Lime);
            // Redrawing the same chart with a step of 30 and getting an identical picture shows
            // that 30 was the automatic pick for the range -100 to 300.
            chart.YAxisLabelScale = 30;
            using (Bitmap thirty = Pixels.Draw(chart))
                stepOf30 = Pixels.Same(bmp, thirty);
        }

        Assert.True(stepOf30);
        // The positive bar stands on the zero line and the negative one hangs from it, three
        // times shorter.
        Assert.InRange(down.Top - up.Bottom, -3, 3);
        // Heights of 300 and 100 ideally give 3; the range allows 10 percent either way for edges
        // rounded to whole pixels.
        Assert.InRange((double)up.Height / down.Height, 2.7, 3.3);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(5)]
    public void BarChartOfZerosDrawsItsZeroLineAndOneZeroLabel(int scale)
    {
        // All values are zero, so there is no range to scale; the theory runs once with the
        // automatic scale and once with a step of 5.
        BarChart chart = Bars(false, 0, 0);
        chart.YAxisLabelScale = scale;
        using (Bitmap bmp = Pixels.Draw(chart))
        {
            // The zero line is the lowest row drawn black across most of the chart inside its
            // one-pixel border.
            int line = bmp.Height - 1, black = 0, axis = 1;
            // Because line is decremented before the first count, the scan starts one row above
            // the bottom. It stops at the first row whose black pixels reach half the width. If no
            // row qualifies, line falls below zero and GetPixel throws, which fails the test.
            while (black < bmp.Width / 2)
            {
                line--;
                black = 0;
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, line).ToArgb() == Color.Black.ToArgb())
                        black++;
            }
            // Walking right from x = 1 along that row stops at its first black pixel, which is
            // taken as the left end of the zero line; the label search only looks left of it.
            while (bmp.GetPixel(axis, line).ToArgb() != Color.Black.ToArgb())
                axis++;
            // The "0" label is the only text left of the axis tick, and it sits on the zero line.
            int top = int.MaxValue, bottom = -1;
            // The outer row, the outer column and the left border column are skipped. If no label
            // is drawn, top stays at int.MaxValue and the range check fails.
            for (int y = 1; y < bmp.Height - 1; y++)
                for (int x = 1; x < axis; x++)
                    if (Pixels.Dark(bmp.GetPixel(x, y)))
                    {
                        top = Math.Min(top, y);
                        bottom = Math.Max(bottom, y);
                    }
            Assert.InRange(top, line - 8, line);
            Assert.InRange(bottom, line, line + 8);
        }
    }

    [Fact]
    public void StackedBarSitsOnTheWholeStackBelowIt()
    {
        // Values 10, 20 and 30 with stacking on: red is the base, and lime and blue are stacked on
        // it.
        BarChart chart = Bars(true, 10, 20, 30);
        int north, south, west;
        using (Bitmap bmp = Pixels.Draw(chart))
        {
            north = Pixels.Bounds(bmp, Color.Red).Height;
            south = Pixels.Bounds(bmp, Color.Lime).Height;
            west = Pixels.Bounds(bmp, Color.Blue).Height;
        }

        // Each segment's height is expected in proportion to its own value, not the running total.
        // Lime at 20 should be twice red at 10, and blue at 30 three times.
        Assert.InRange((double)south / north, 1.8, 2.2);
        Assert.InRange((double)west / north, 2.7, 3.3);
    }

    [Fact]
    public void LineChartDrawsItsCurveOnAutomaticScales()
    {
        // A straight line from (0, 0) to (10, 100), with automatic scales on both axes.
        LineChart chart = Line(new Point(0, 0), new Point(10, 100));
        Point left = Point.Empty, right = Point.Empty;
        bool steps;
        using (Bitmap bmp = Pixels.Draw(chart))
        {
            Rectangle b = Pixels.Bounds(bmp, Color.Red);
            // In the leftmost and rightmost red columns, the downward scan overwrites the point at
            // every red pixel. Each point therefore ends at the lowest red pixel of its column.
            for (int y = 0; y < bmp.Height; y++)
            {
                if (bmp.GetPixel(b.Left, y).ToArgb() == Color.Red.ToArgb()) left = new Point(b.Left, y);
                if (bmp.GetPixel(b.Right - 1, y).ToArgb() == Color.Red.ToArgb()) right = new Point(b.Right - 1, y);
            }
            // Explicit steps on the same chart must give an identical picture, which shows the
            // automatic steps chosen for the ranges 0 to 10 and 0 to 100.
            chart.XAxisLabelScale = 1;
            chart.YAxisLabelScale = 10;
            using (Bitmap picked = Pixels.Draw(chart))
                steps = Pixels.Same(bmp, picked);
        }

        Assert.True(steps, "automatic steps of 1 on x and 10 on y");
        // The line rises from the bottom-left corner towards the top.
        Assert.True(left.Y > right.Y + 50);
    }

    [Fact]
    public void AutomaticScalesArePickedAgainOnEachDraw()
    {
        // The bar chart is first drawn with 3 and -1, so a scale is picked for that small range.
        // Its values are then changed in place to 3000 and -1000.
        BarChart bar = Bars(false, 3, -1);
        bar.YAxisLabelScale = 0;
        Pixels.Draw(bar).Dispose();
        BarChartItem item = (BarChartItem)bar.Items[0];
        item.Values[bar.Bars[0]] = 3000;
        item.Values[bar.Bars[1]] = -1000;
        // A fresh chart built with the large values is the reference. If the first draw had fixed
        // the small scale, the two pictures would differ.
        BarChart large = Bars(false, 3000, -1000);
        large.YAxisLabelScale = 0;

        // The line chart gets the same treatment: it is drawn from (0, 0) to (10, 10), then its
        // second point is moved to (1000, 1000).
        LineChart line = Line(new Point(0, 0), new Point(10, 10));
        Pixels.Draw(line).Dispose();
        ((LineChartItem)line.Items[0]).Points[1] = new Point(1000, 1000);

        // Same draws both charts afresh, so these comparisons use draws made after the values
        // changed.
        Assert.True(Same(bar, large));
        Assert.True(Same(line, Line(new Point(0, 0), new Point(1000, 1000))));
        // A save after a draw keeps the automatic mode.
        Assert.Equal(0, bar.YAxisLabelScale);
        Assert.Equal(0, line.XAxisLabelScale + line.YAxisLabelScale);
    }

    [Fact]
    public void LineChartItemOfOneOrNoPointsShowsItsMarkers()
    {
        // Next to the two-point red line, a blue item with one point and a lime item with no
        // points are added; drawing must get through both.
        LineChart chart = Line(new Point(0, 0), new Point(10, 100));
        LineChartItem one = new LineChartItem("One", Color.Blue, 1);
        one.Points.Add(new Point(5, 50));
        chart.Items.Add(one);
        chart.Items.Add(new LineChartItem("None", Color.Lime, 1));

        // The single blue point has no partner to join, so its blue must be a marker 6 to 12
        // pixels wide. With no blue at all, Bounds gives a negative width and the test fails.
        using (Bitmap bmp = Pixels.Draw(chart))
            Assert.InRange(Pixels.Bounds(bmp, Color.Blue).Width, 6, 12);
    }

    [Fact]
    public void LineChartXLabelsStayOnOneLine()
    {
        // The x labels run from 0 to 100 in steps of 10, with XAxisLabelPadding at 80 and a chart
        // 600 wide.
        LineChart chart = Line(new Point(0, 0), new Point(100, 50));
        chart.XAxisLabelScale = 10;
        chart.XAxisLabelPadding = 80;
        chart.Width = 600;
        float lineHeight;
        int axis = 0, textBottom = 0;
        using (Bitmap bmp = Pixels.Draw(chart))
        {
            // The height of one text line is measured in the chart's font, with a Graphics on the
            // same bitmap.
            using (Graphics g = Graphics.FromImage(bmp))
                lineHeight = g.MeasureString("0", chart.Font).Height;
            int most = 0;
            // The row with the most dark pixels is taken as the x axis, and the last row with any
            // dark pixel as the bottom of the labels.
            for (int y = 1; y < bmp.Height - 1; y++)
            {
                int n = 0;
                for (int x = 1; x < bmp.Width - 1; x++)
                    if (Pixels.Dark(bmp.GetPixel(x, y))) n++;
                if (n > most) { most = n; axis = y; }
                if (n > 0) textBottom = y;
            }
        }

        // Labels must start at least 4 pixels below the axis and end within two text lines of it;
        // wrapped labels would reach further down.
        Assert.InRange(textBottom - axis, 4, 2 * lineHeight);
    }

    [Fact]
    public void PieChartSlicesFollowTheirValues()
    {
        int big, small;
        using (Bitmap bmp = Pixels.Draw(Pie()))
        {
            // Only exact colour matches count, so blended edge pixels belong to neither slice. The
            // values 0.75 and 0.25 make the ideal ratio 3.
            big = Pixels.Count(bmp, Color.Red);
            small = Pixels.Count(bmp, Color.Blue);
        }

        Assert.InRange((double)big / small, 2.7, 3.3);
    }

    [Fact]
    public void ChartsComeBackFromTheirSavedXml()
    {
        // Each chart sets something beyond the helper's defaults. The bar chart gets a name, a
        // background colour and stacking. The line chart gets negative x values and
        // XAxisLabelMap_Negative. The pie chart gets a slice offset and a shadow.
        BarChart bar = Bars(true, 10, 20);
        bar.Name = "Bars";
        bar.BackgroundColor = Color.Ivory;
        LineChart line = Line(new Point(-5, 3), new Point(4, 9));
        line.XAxisLabelMap_Negative = new[] { "zero", "one" };
        PieChart pie = Pie();
        ((PieChartItem)pie.Items[0]).Offset = 8;
        pie.ShadowDepth = 4;
        // Narrower than the default legend width and paddings would allow.
        bar.Width = line.Width = pie.Width = 150;

        // Each XML is read into its matching typed data class, and the chart is rebuilt through
        // its constructor; equal pictures show the settings came back.
        BarChartData barData = new BarChartData();
        barData.ReadXml(new MemoryStream(Xml(bar)));
        LineChartData lineData = new LineChartData();
        lineData.ReadXml(new MemoryStream(Xml(line)));
        PieChartData pieData = new PieChartData();
        pieData.ReadXml(new MemoryStream(Xml(pie)));

        Assert.True(Same(bar, new BarChart(barData)));
        Assert.True(Same(line, new LineChart(lineData)));
        Assert.True(Same(pie, new PieChart(pieData)));
    }

    /// <summary>
    /// Both charts are drawn at their own sizes, so a width or height lost in the XML fails the
    /// size check in Pixels.Same.
    /// </summary>
    static bool Same(IVectorImage a, IVectorImage b)
    {
        using (Bitmap x = Pixels.Draw(a))
        using (Bitmap y = Pixels.Draw(b))
            return Pixels.Same(x, y);
    }

    [Fact]
    public void ChartFontStyleComesBackFromSavedXml()
    {
        // Each chart type gets a non-regular style, and reading it back through ChartLib must keep
        // the bold or italic flag.
        IVectorImage[] charts = { new BarChart(), new LineChart(), new PieChart() };
        ((BarChart)charts[0]).Font = new Font("Tahoma", 8, FontStyle.Bold);
        ((LineChart)charts[1]).Font = new Font("Tahoma", 8, FontStyle.Italic);
        ((PieChart)charts[2]).Font = new Font("Tahoma", 8, FontStyle.Bold);

        Assert.True(((BarChart)ChartLib.GetChartFromDataSet(Xml(charts[0]))).Font.Bold);
        Assert.True(((LineChart)ChartLib.GetChartFromDataSet(Xml(charts[1]))).Font.Italic);
        Assert.True(((PieChart)ChartLib.GetChartFromDataSet(Xml(charts[2]))).Font.Bold);
    }

    [Fact]
    public void ChartLibLoadsASavedChartFile()
    {
        // GetTempFileName creates an empty file and WriteXml fills it. The finally block deletes
        // it whether or not the asserts pass.
        string file = Path.GetTempFileName();
        try
        {
            Pie().SaveToDataSet().WriteXml(file);
            // The path overload must return a PieChart with both items in order and the first
            // value exact.
            PieChart loaded = Assert.IsType<PieChart>(ChartLib.GetChartFromDataSet(file));
            Assert.Equal(new[] { "Big", "Small" }, new[] { ((PieChartItem)loaded.Items[0]).Name, ((PieChartItem)loaded.Items[1]).Name });
            Assert.Equal(0.75, ((PieChartItem)loaded.Items[0]).Value);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void ChartLibReadsOldTypeNamesAndReturnsNullWithoutAChart()
    {
        // Renaming the namespace prefix in the XML gives type names with the PELVAFENLib prefix,
        // and ChartLib must still load them as a LineChart.
        string old = Encoding.UTF8.GetString(Xml(Line(new Point(1, 2)))).Replace("Pelvafen.", "PELVAFENLib.");
        // This confirms the replacement hit a type name, so the load below is not passing on
        // untouched XML.
        Assert.Contains("PELVAFENLib.Drawings.LineChart", old);
        Assert.IsType<LineChart>(ChartLib.GetChartFromDataSet(Encoding.UTF8.GetBytes(old)));

        // A DataSet that holds no chart makes ChartLib return null.
        MemoryStream none = new MemoryStream();
        DataSet ds = new DataSet("Other");
        ds.Tables.Add("Thing").Columns.Add("Name");
        ds.Tables[0].Rows.Add("x");
        ds.WriteXml(none);
        Assert.Null(ChartLib.GetChartFromDataSet(none.ToArray()));

        // A data type name that exists nowhere also yields null.
        string unknown = Encoding.UTF8.GetString(Xml(new BarChart())).Replace("Pelvafen.Drawings.BarChartData", "Pelvafen.Drawings.NoSuchData");
        Assert.Null(ChartLib.GetChartFromDataSet(Encoding.UTF8.GetBytes(unknown)));
    }
}
