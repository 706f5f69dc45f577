/*
 * Draws a line chart (a title, a legend, axis labels, ticks, an optional grid and one curve per
 * item) into a Graphics at a given offset, and moves its settings and items to and from a
 * LineChartData DataSet. DrawToGraphics lays the parts out in order: title across the top, legend
 * at the right, axis labels, then the plotting rectangle. It then scans every item's points for
 * bounds, picks tick steps, rounds the bounds to those steps and maps data to pixels. While
 * drawing it records the title and axis label sizes in fields that the Width and Height setters
 * read as minimums, so those minimums grow only after a first draw. The DataSet constructor calls
 * LoadFromDataSet, which reads back the columns SaveToDataSet writes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;

namespace Pelvafen.Drawings
{
	// Contains a collection of LineChartItems
	public class LineChart : IVectorImage
	{
		public string Name = "";
        private int width = 300;
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                // The minimum keeps room for the legend, the y padding, the rotated y label from
                // the last draw and 60 pixels of plot; e.g. legend 100, padding 20, label 12 gives
                // 192, so setting 150 stores 192.
                int reqW = LegendWidth + YAxisLabelPadding + yLabelWidth + 60;
                width = Math.Max(value, reqW);
            }
        }

        private int height = 200;
        public int Height {
            get
            {
                return height;
            }
            set
            {
                // Same rule vertically: title height and x label height come from the last draw (0
                // before any draw), plus the x padding and 50; e.g. 13 + 20 + 13 + 50 = 96.
                int reqH = titleHeight + XAxisLabelPadding + xLabelHeight + 50;
                height = Math.Max(value, reqH);
            }
        }

		public int LegendWidth = 100;
		public float BorderWidth = 1;
		public Color BackgroundColor = Color.White;
		public Color TextColor = Color.Black;
		public Font Font = new Font("Tahoma",8);
		/// <summary>
		/// Holds LineChartItem objects only; drawing, legend and saving cast each entry to that
		/// type.
		/// </summary>
		public ArrayList Items = new ArrayList();
        /// <summary>
        /// This field, xLabelHeight and yLabelWidth are written by DrawToGraphics and read only by
        /// the Width and Height setters.
        /// </summary>
        private int titleHeight;
        private int xLabelHeight;

		public string YAxisLabel = "";
		public string XAxisLabel = "";
		/// <summary>
		/// A step of 0 makes each draw pick a step from the data range; any other value is used as
		/// given, in data units.
		/// </summary>
		public int YAxisLabelScale = 10;
		public int XAxisLabelScale = 10;
		public int YAxisLabelPadding = 20;
		public int XAxisLabelPadding = 20;
		public bool ShowXAxisGrid = true;
		public bool ShowYAxisGrid = true;
        public bool XAxisLabelVertical = false;
		/// <summary>
		/// A non-empty map replaces numeric tick labels: index n labels value n in the positive map
		/// and value -n in the negative map, and values past the end get a blank label; an empty
		/// map keeps plain numbers.
		/// </summary>
		public string[] XAxisLabelMap_Positive = new string[0];
		public string[] XAxisLabelMap_Negative = new string[0];
		public string[] YAxisLabelMap_Positive = new string[0];
		public string[] YAxisLabelMap_Negative = new string[0];

		public LineChart()
		{
		}

		/// <summary>
		/// Only a DataSet whose stored type matches this class changes anything; otherwise the
		/// defaults above stay.
		/// </summary>
		public LineChart(LineChartData ds)
		{
			LoadFromDataSet(ds);
		}

		public void DrawToGraphics(Graphics g)
		{
			DrawToGraphics(g,0, 0);
		}

        private int yLabelWidth;
		public void DrawToGraphics(Graphics g, int locx, int locy)
		{
			// The height of one digit sets the legend row height and the vertical centering of y
			// tick labels.
			SizeF measureBox = g.MeasureString("0",Font);
			g.FillRectangle(new SolidBrush(BackgroundColor),locx, locy, Width, Height);

			// Grid lines use the text color at alpha 64 so they sit faintly behind the curves.
			Color gridColor = Color.FromArgb(64, TextColor.R, TextColor.G, TextColor.B);

			StringFormat watermarkFormat = new StringFormat();
			watermarkFormat.Alignment = StringAlignment.Center;
			// Large light gray repeated text is drawn centered over the whole area before anything
			// else, so every later part paints over it.
			g.DrawString("S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  ", new Font("Tahoma", 80, GraphicsUnit.Pixel), new SolidBrush(Color.LightGray), new RectangleF(locx, locy, Width, Height), watermarkFormat);

			StringFormat centerAlign = new StringFormat();
			centerAlign.Alignment = StringAlignment.Center;
			SizeF titleSize = g.MeasureString(Name,Font,Width,centerAlign);
			g.DrawString(Name,Font,new SolidBrush(TextColor),new RectangleF(locx,locy,Width,titleSize.Height),centerAlign);
            titleHeight = (int)titleSize.Height;
            
			// The first 15 pixels of the legend column hold a 12-pixel color swatch, so a narrower
			// legend is not drawn at all.
			if (LegendWidth > 15)
			{
				int legendY = (int)titleSize.Height + locy;
				g.DrawString("Legend :",Font,new SolidBrush(TextColor),new RectangleF(Width - LegendWidth + locx,legendY,LegendWidth,measureBox.Height));
				legendY += (int)measureBox.Height;
				foreach(LineChartItem item in Items)
				{
					// Names are measured at the width left after the swatch; a name that wraps
					// pushes the next entry down by its full measured height.
					SizeF mbox = g.MeasureString(item.Name,Font,LegendWidth - 15);
					g.DrawString(item.Name,Font,new SolidBrush(TextColor),new RectangleF(Width - LegendWidth + 15 + locx,legendY,LegendWidth - 15,mbox.Height));
					// The swatch is drawn with the item's own color and line width, at half a
					// digit height below the row top.
					g.DrawLine(new Pen(new SolidBrush(item.Color),item.LineWidth), new Point(Width - LegendWidth + locx, legendY+(int)(measureBox.Height/2)), new Point(Width - LegendWidth+12 + locx, legendY+(int)(measureBox.Height/2)));
					legendY += (int)mbox.Height;
				}
			}

			// Get the bounding box for the main area where lines will be drawn
			Rectangle mainRect = new Rectangle(locx, (int)titleSize.Height + locy, Width - LegendWidth - 10, Height - (int)titleSize.Height);

			// The axis labels
			StringFormat centerVertical = new StringFormat();
			centerVertical.Alignment = StringAlignment.Center;
			// Measured before the vertical flag is set, so the measured height becomes the width
			// of the rotated label column.
			SizeF yAxisLabelSize = g.MeasureString(YAxisLabel,Font,mainRect.Height,centerVertical);
            centerVertical.FormatFlags = StringFormatFlags.DirectionVertical;
			g.DrawString(YAxisLabel,Font,new SolidBrush(TextColor),new RectangleF(mainRect.X, mainRect.Y, yAxisLabelSize.Height,mainRect.Height),centerVertical);
			yLabelWidth = (int)yAxisLabelSize.Height;

			StringFormat centerHorizontal = new StringFormat();
			centerHorizontal.Alignment = StringAlignment.Center;
			SizeF xAxisLabelSize = g.MeasureString(XAxisLabel,Font,mainRect.Width,centerHorizontal);
			g.DrawString(XAxisLabel,Font,new SolidBrush(TextColor),new RectangleF(mainRect.X, mainRect.Bottom - xAxisLabelSize.Height, mainRect.Width,xAxisLabelSize.Height),centerHorizontal);
            xLabelHeight = (int)xAxisLabelSize.Height;

			// The plot starts right of the y label, its padding and 3 pixels for tick marks, and
			// ends above the x label and its padding.
			Rectangle chartRect = new Rectangle((int)yAxisLabelSize.Height + YAxisLabelPadding+3 + mainRect.X, mainRect.Y, mainRect.Width - (int)yAxisLabelSize.Height - YAxisLabelPadding, mainRect.Height - (int)xAxisLabelSize.Height - XAxisLabelPadding + 3);

			// Horizontal and vertical scales
			int miny, maxy;
			// Starting at the opposite extremes lets the first point seen set both bounds.
			miny = int.MaxValue;
			maxy = int.MinValue;

			int minx, maxx;
			minx = int.MaxValue;
			maxx = int.MinValue;

			// First find the min-max values for the scales
			foreach(LineChartItem lci in Items)
			{
				foreach(Point p in lci.Points)
				{
					maxx = Math.Max(maxx, p.X);
					minx = Math.Min(minx, p.X);
					maxy = Math.Max(maxy, p.Y);
					miny = Math.Min(miny, p.Y);
				}
			}

			// Steps picked for a scale of zero are for this draw only: they go to these locals, so
			// the fields keep 0 for later draws and for saving.
			int YAxisLabelScale = this.YAxisLabelScale, XAxisLabelScale = this.XAxisLabelScale;
			if (YAxisLabelScale == 0)
			{
                int yRange = maxy - miny;
                if (yRange == 0)
                    YAxisLabelScale = 10;
                else
                {
                    // exp10 ends as the largest power of ten not above the range; e.g. range 37
                    // stops at 10, range 250 at 100.
                    int exp10 = 1;
                    while (yRange >= exp10 * 10)
                        exp10 *= 10;

                    int yRangeR = Lib.RoundToNearest(yRange, exp10, "ceil");
                    YAxisLabelScale = yRangeR / 10;
                }

                // Integer division gives 0 for any rounded range below 10, e.g. a range of 5, and
                // a step of 0 would never advance the tick loop.
                if (YAxisLabelScale == 0)
                    YAxisLabelScale = 1;
            }

            if (XAxisLabelScale == 0)
            {
                int xRange = maxx - minx;
                if (xRange == 0)
                    XAxisLabelScale = 10;
                else
                {
                    int powOf10 = 1;
                    while (xRange >= powOf10 * 10)
                            powOf10 *= 10;

                    int xRangeR = Lib.RoundToNearest(xRange, powOf10, "ceil");
                    XAxisLabelScale = xRangeR / 10;
                }

                if (XAxisLabelScale == 0)
                    XAxisLabelScale = 1;
            }



			// Bounds are widened outward to whole steps so the first and last ticks fall on them.
			miny = Lib.RoundToNearest(miny,YAxisLabelScale,"floor");
			maxy = Lib.RoundToNearest(maxy,YAxisLabelScale,"ceil");

			minx = Lib.RoundToNearest(minx,XAxisLabelScale,"floor");
			// One extra step past the rounded maximum leaves empty space at the right of the last
			// point.
			maxx = Lib.RoundToNearest(maxx,XAxisLabelScale,"ceil")+XAxisLabelScale;

			// Data units per pixel; e.g. miny 0, maxy 40 over 200 pixels gives 0.2, so a step of
			// 10 lands 50 pixels apart. A factor of 0, when all values round to one level, is
			// replaced so positions stay finite.
			float yScaleFactor = ((float)maxy - miny) / chartRect.Height;
			if(yScaleFactor == 0)
				yScaleFactor = 1;

			StringFormat rightAlign = new StringFormat();
			rightAlign.Alignment = StringAlignment.Far;
			// draw the vertical scale
			g.DrawLine(new Pen(new SolidBrush(TextColor)),new Point(chartRect.X, chartRect.Y),new Point(chartRect.X,chartRect.Bottom));
			// The first tick sits on the bottom edge; each pass then computes the pixel row of the
			// next value.
			for(int y = miny, outposy = chartRect.Bottom; y <=maxy; y += YAxisLabelScale)
			{
				if(ShowXAxisGrid)
					g.DrawLine(new Pen(new SolidBrush(gridColor)), new Point(chartRect.X, outposy), new Point(chartRect.Right,outposy));
				g.DrawLine(new Pen(new SolidBrush(TextColor)), new Point(chartRect.X-3, outposy), new Point(chartRect.X, outposy));
				string val = y.ToString();
				// Non-negative values index the positive map and negative ones the negated value,
				// so index 0 of the negative map is never used here.
				if(y >= 0)
				{
					if(y < YAxisLabelMap_Positive.Length)
						val = YAxisLabelMap_Positive[y];
					else if(YAxisLabelMap_Positive.Length > 0)
						val = "";
				}
				else
				{
					if(-y < YAxisLabelMap_Negative.Length)
						val = YAxisLabelMap_Negative[-y];
					else if(YAxisLabelMap_Negative.Length > 0)
						val = "";
				}
				g.DrawString(val, Font,new SolidBrush(TextColor), new RectangleF(chartRect.X-YAxisLabelPadding-3, outposy-measureBox.Height/2, YAxisLabelPadding,measureBox.Height),rightAlign);
				// Measured from miny rather than by adding a pixel step, so truncation does not
				// pile up across ticks.
				outposy = chartRect.Bottom - (int)((y-miny+YAxisLabelScale) / yScaleFactor);
			}
			// draw the horizontal scale
			float xScaleFactor = ((float)maxx - minx) / chartRect.Width;
			if(xScaleFactor == 0)
				xScaleFactor = 1;
			g.DrawLine(new Pen(new SolidBrush(TextColor)),new Point(chartRect.X, chartRect.Bottom),new Point(chartRect.Right,chartRect.Bottom));
			// Mirrors the vertical scale: the first tick on the left edge, each later one placed
			// from minx.
			for(int x = minx, outposx = chartRect.X; x <= maxx; x += XAxisLabelScale)
			{
				if(ShowYAxisGrid)
					g.DrawLine(new Pen(new SolidBrush(gridColor)),new Point(outposx, chartRect.Y), new Point(outposx, chartRect.Bottom));
				g.DrawLine(new Pen(new SolidBrush(TextColor)),new Point(outposx, chartRect.Bottom), new Point(outposx, chartRect.Bottom+3));
				string val = x.ToString();
				if(x >= 0)
				{
					if(x < XAxisLabelMap_Positive.Length)
						val = XAxisLabelMap_Positive[x];
					else if(XAxisLabelMap_Positive.Length > 0)
						val = "";
				}
				else
				{
					if(-x < XAxisLabelMap_Negative.Length)
						val = XAxisLabelMap_Negative[-x];
					else if(XAxisLabelMap_Negative.Length > 0)
						val = "";
				}
                
                // Vertical labels start at the tick without centering; horizontal ones are
                // centered on it below.
                if (XAxisLabelVertical)
                {
				        StringFormat verticalFormat = new StringFormat();
                    verticalFormat.FormatFlags = StringFormatFlags.DirectionVertical;
				        g.DrawString(val,Font,new SolidBrush(TextColor),outposx,chartRect.Bottom+3,verticalFormat);
                }
                else
                {
				        // The label width is capped at the step in pixels, so long labels wrap
				        // when steps are small.
				        SizeF mbox = g.MeasureString(val,Font,(int)(XAxisLabelScale / xScaleFactor));
				        g.DrawString(val,Font,new SolidBrush(TextColor),new RectangleF(outposx-mbox.Width/2, chartRect.Bottom + 3, mbox.Width, mbox.Height));
                }
				// Same placement rule as the y ticks, measured from minx in whole data steps.
				outposx = chartRect.X + (int)((x-minx+XAxisLabelScale) / xScaleFactor);
			}

			// Zero lines
			if(minx < 0)
			{
				// The line at x = 0 lies -minx data units right of the left edge; it is drawn only
				// when the range crosses zero.
				g.DrawLine(new Pen(new SolidBrush(TextColor)),new Point(chartRect.X + (int)(-minx / xScaleFactor), chartRect.Y),
					new Point(chartRect.X + (int)(-minx / xScaleFactor), chartRect.Bottom));
			}
			// Likewise a horizontal line marks y = 0 when negative values are on the scale.
			if(miny < 0)
			{
				g.DrawLine(new Pen(new SolidBrush(TextColor)),new Point(chartRect.X, chartRect.Bottom - (int)(-miny / yScaleFactor)),
					new Point(chartRect.Right, chartRect.Bottom - (int)(-miny / yScaleFactor)));
			}
				
			// Graph the lines
			foreach(LineChartItem lci in Items)
			{
				ArrayList pts = new ArrayList();
				foreach(Point p in lci.Points)
				{
					// Data to pixel: e.g. minx 0, factor 0.5 and X = 10 gives 20 pixels right of
					// the plot edge; y is measured up from the bottom.
					Point outpos = new Point(chartRect.X + (int)((p.X - minx) / xScaleFactor), chartRect.Bottom - (int)((p.Y - miny) / yScaleFactor));
					pts.Add(outpos);
					if(lci.ShowPointOnChart)
					{
						// The marker is a diamond whose points lie LineWidth + 3 pixels from the
						// data point.
						g.DrawPolygon(
							new Pen(new SolidBrush(lci.Color), lci.LineWidth),
							new Point[]{
										   new Point(outpos.X - (int)lci.LineWidth-3, outpos.Y),
										   new Point(outpos.X, outpos.Y - (int)lci.LineWidth-3),
										   new Point(outpos.X + (int)lci.LineWidth+3, outpos.Y),
										   new Point(outpos.X, outpos.Y + (int)lci.LineWidth+3),
									   }
							);
					}
				}
				// The curve runs through the points in list order, bent by the item's tension; it
				// needs two points, so an item of one point or none shows only its markers.
				if (pts.Count > 1)
					g.DrawCurve(new Pen(new SolidBrush(lci.Color),lci.LineWidth),(Point[])pts.ToArray(typeof(Point)), lci.Tension);

				// Unlike the axis, a value past the end of a label map keeps its number here
				// instead of going blank.
				if(lci.ShowValueOnChart)
				{
					foreach(Point p in lci.Points)
					{
						Point outpos = new Point(chartRect.X + (int)((p.X - minx) / xScaleFactor), chartRect.Bottom - (int)((p.Y - miny) / yScaleFactor));
						string px = p.X.ToString(), py = p.Y.ToString();
						if(p.X >= 0 && p.X < XAxisLabelMap_Positive.Length)
							px = XAxisLabelMap_Positive[p.X];
						else if(p.X < 0 && -p.X < XAxisLabelMap_Negative.Length)
							px = XAxisLabelMap_Negative[-p.X];
						if(p.Y >= 0 && p.Y < YAxisLabelMap_Positive.Length)
							py = YAxisLabelMap_Positive[p.Y];
						else if(p.Y < 0 && -p.Y < YAxisLabelMap_Negative.Length)
							py = YAxisLabelMap_Negative[-p.Y];


						// The text starts 20 pixels left of the point and LineWidth + 5 pixels
						// below it.
						g.DrawString("("+px+","+py+")",Font, new SolidBrush(TextColor), outpos.X-20,outpos.Y+lci.LineWidth+5);
					}
				}
			}

			// Border rectangle
			if(BorderWidth > 0)
			{			
				// One pixel is taken off each size so the right and bottom edges fall inside the
				// filled area.
				g.DrawRectangle(new Pen(new SolidBrush(TextColor), BorderWidth),locx, locy, Width-1, Height-1);
			}
		}

		private void LoadFromDataSet(LineChartData ds)
		{
			// Loading is skipped, leaving defaults, unless the stored type matches this class;
			// names saved with the older "PELVAFENLib." prefix are mapped to "Pelvafen." first.
			if(ds.ChartType.Rows.Count == 0 || ((LineChartData.ChartTypeRow)ds.ChartType.Rows[0]).Type.Replace(ChartLib.oldNameSpace,ChartLib.newNameSpace) != this.GetType().ToString() 
				|| ds.LineChart.Rows.Count == 0)
				return;

			// Only the first chart row is read; its item rows are found through
			// GetLineChartItemRows.
			LineChartData.LineChartRow cRow = (LineChartData.LineChartRow) ds.LineChart.Rows[0];

			Name = cRow.Name;
			LegendWidth = cRow.LegendWidth;
			BorderWidth = cRow.BorderWidth;
			BackgroundColor = Color.FromArgb(cRow.BackgroundColor);
			TextColor = Color.FromArgb(cRow.TextColor);
			// Lib.ParseFont takes the same font string and style number that SaveToDataSet writes.
			Font = Lib.ParseFont(cRow.Font,cRow.FontStyle);

			YAxisLabel = cRow.YAxisLabel;
			XAxisLabel = cRow.XAxisLabel;
			YAxisLabelScale = cRow.YAxisLabelScale;
			XAxisLabelScale = cRow.XAxisLabelScale;
			YAxisLabelPadding = cRow.YAxisLabelPadding;
			XAxisLabelPadding = cRow.XAxisLabelPadding;
			// These go through the size setters, after the legend width and paddings they are
			// checked against, so stored sizes below the minimum are raised.
			Width = cRow.Width;
			Height = cRow.Height;
			ShowXAxisGrid = cRow.ShowXAxisGrid;
			ShowYAxisGrid = cRow.ShowYAxisGrid;

			// Each array is sized by row count and filled by each row's Index, so indexes must run
			// from 0 to count - 1; one outside that throws, and a gap leaves a null label.
			XAxisLabelMap_Positive = new string[ds.XAxisLabelMap_Positive.Rows.Count];
			foreach(LineChartData.XAxisLabelMap_PositiveRow lbl in ds.XAxisLabelMap_Positive.Rows)
				XAxisLabelMap_Positive[lbl.Index] = lbl.Label;
			YAxisLabelMap_Positive = new string[ds.YAxisLabelMap_Positive.Rows.Count];
			foreach(LineChartData.YAxisLabelMap_PositiveRow lbl in ds.YAxisLabelMap_Positive.Rows)
				YAxisLabelMap_Positive[lbl.Index] = lbl.Label;
			XAxisLabelMap_Negative = new string[ds.XAxisLabelMap_Negative.Rows.Count];
			foreach(LineChartData.XAxisLabelMap_NegativeRow lbl in ds.XAxisLabelMap_Negative.Rows)
				XAxisLabelMap_Negative[lbl.Index] = lbl.Label;
			YAxisLabelMap_Negative = new string[ds.YAxisLabelMap_Negative.Rows.Count];
			foreach(LineChartData.YAxisLabelMap_NegativeRow lbl in ds.YAxisLabelMap_Negative.Rows)
				YAxisLabelMap_Negative[lbl.Index] = lbl.Label;

			// Items are replaced only here; when the type check fails, the list is left as it was.
			LineChartData.LineChartItemRow[] items = cRow.GetLineChartItemRows();
			Items.Clear();
			for(int i = 0; i < items.Length; i++)
				Items.Add(new LineChartItem(items[i]));
		}

		/// <summary>
		/// Writes a new DataSet on each call, holding one type row, one chart row, one row per
		/// label map entry and one row per item.
		/// </summary>
		public DataSet SaveToDataSet()
		{
			LineChartData ds = new LineChartData();
			// The class name stored here is what LoadFromDataSet compares with GetType.
			LineChartData.ChartTypeRow typeRow = ds.ChartType.NewChartTypeRow();
			ds.ChartType.Rows.Add(typeRow);
			typeRow.Type = this.GetType().ToString();
			typeRow.DsType = ds.GetType().ToString();

			LineChartData.LineChartRow cRow = ds.LineChart.NewLineChartRow();
			ds.LineChart.Rows.Add(cRow);
			cRow.Name = Name;
			// The stored size has already been raised by the setters, so it is at least the
			// minimum from the last draw.
			cRow.Width = Width;
			cRow.Height = Height;
			cRow.LegendWidth = LegendWidth;
			cRow.BorderWidth = BorderWidth;
			cRow.BackgroundColor = BackgroundColor.ToArgb();
			cRow.TextColor = TextColor.ToArgb();
			// Font and style are stored apart and rejoined by Lib.ParseFont on load.
			cRow.Font = Font.ToString();
			cRow.FontStyle = (int)Font.Style;
			cRow.YAxisLabel = YAxisLabel;
			cRow.XAxisLabel = XAxisLabel;
			cRow.YAxisLabelScale = YAxisLabelScale;
			cRow.XAxisLabelScale = XAxisLabelScale;
			cRow.YAxisLabelPadding = YAxisLabelPadding;
			cRow.XAxisLabelPadding = XAxisLabelPadding;
			cRow.ShowXAxisGrid = ShowXAxisGrid;
			cRow.ShowYAxisGrid = ShowYAxisGrid;

			// Array position becomes the stored Index, matching how LoadFromDataSet places labels
			// back.
			for(int i = 0; i < XAxisLabelMap_Positive.Length; i++)
			{
				LineChartData.XAxisLabelMap_PositiveRow r = ds.XAxisLabelMap_Positive.NewXAxisLabelMap_PositiveRow();
				r.Index = i;
				r.Label = XAxisLabelMap_Positive[i];
				ds.XAxisLabelMap_Positive.Rows.Add(r);
			}
			for(int i = 0; i < YAxisLabelMap_Positive.Length; i++)
			{
				LineChartData.YAxisLabelMap_PositiveRow r = ds.YAxisLabelMap_Positive.NewYAxisLabelMap_PositiveRow();
				r.Index = i;
				r.Label = YAxisLabelMap_Positive[i];
				ds.YAxisLabelMap_Positive.Rows.Add(r);
			}
			for(int i = 0; i < XAxisLabelMap_Negative.Length; i++)
			{
				LineChartData.XAxisLabelMap_NegativeRow r = ds.XAxisLabelMap_Negative.NewXAxisLabelMap_NegativeRow();
				r.Index = i;
				r.Label = XAxisLabelMap_Negative[i];
				ds.XAxisLabelMap_Negative.Rows.Add(r);
			}
			for(int i = 0; i < YAxisLabelMap_Negative.Length; i++)
			{
				LineChartData.YAxisLabelMap_NegativeRow r = ds.YAxisLabelMap_Negative.NewYAxisLabelMap_NegativeRow();
				r.Index = i;
				r.Label = YAxisLabelMap_Negative[i];
				ds.YAxisLabelMap_Negative.Rows.Add(r);
			}

			foreach(LineChartItem item in Items)
			{
				LineChartData.LineChartItemRow itemRow = ds.LineChartItem.NewLineChartItemRow();
				ds.LineChartItem.Rows.Add(itemRow);
				// Linking each item row to the chart row lets GetLineChartItemRows find it on
				// load; the item writes its own columns.
				itemRow.LineChartRow = cRow;
				item.SaveToDataRow(itemRow);
			}

			return ds;
		}
	}
}
