/*
 * Renders a grouped bar chart with GDI+ and stores it in a typed dataset. DrawToGraphics lays out
 * the title at the top, a legend column at the right, the axis titles and a plot area, then maps
 * values to pixels over a range that always includes zero. Items are the groups along the x axis
 * and Bars are the series. Each item's Values is looked up by bar and cast to int, so every item
 * needs an entry for every bar, which AssignBarsToItems adds. Title and axis-title sizes measured
 * in the last draw set the minimums that the Width and Height setters enforce, and SaveToDataSet
 * and LoadFromDataSet write and read the same tables.
 */
using System;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Drawing.Drawing2D;


namespace Pelvafen.Drawings
{
	public class BarChart : IVectorImage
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
				// The minimum adds the legend, the y-label padding, the y-axis title width
				// measured in the last draw, and 60 pixels. Before any draw yLabelWidth is 0, so
				// with the defaults the minimum is 100 + 20 + 0 + 60 = 180, and a value of 150 is
				// stored as 180.
				int minWidth = this.LegendWidth + this.YAxisLabelPadding + yLabelWidth + 60;
				
				width = Math.Max(value, minWidth);
			}
		}
		private int height = 200;
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				// Same pattern as Width: the title and x-axis title heights come from the last
				// draw, so before any draw the default minimum is 0 + 20 + 0 + 50 = 70.
				int minHeight = this.titleHeight + this.XAxisLabelPadding + xLabelHeight + 50;
				height = Math.Max(value, minHeight);
			}
		}
		public int LegendWidth = 100;
		public float BorderWidth = 1;
		public Color BackgroundColor = Color.White;
		public Color TextColor = Color.Black;
		public Font Font = new Font("Tahoma", 8);
		/// <summary>
		/// Each entry is cast to BarChartItem when drawn or saved, and the list order sets the
		/// left-to-right order of the groups.
		/// </summary>
		public ArrayList Items = new ArrayList();
		/// <summary>
		/// Each entry is cast to BarChartBar. The list order sets the order of bars inside each
		/// group and in the legend, and a bar flagged StackOnPreviousBar joins the stack started by
		/// the bars before it.
		/// </summary>
		public ArrayList Bars = new ArrayList();
		public string YAxisLabel = "";
		public string XAxisLabel = "";
		/// <summary>
		/// Value step between y-axis labels; 0 makes DrawToGraphics pick a step for each draw.
		/// </summary>
		public int YAxisLabelScale = 10;
		public int YAxisLabelPadding = 20;
		public int XAxisLabelPadding = 20;
		public bool XAxisLabelVertical = false;
		public bool ShowXAxisGrid = true;
		/// <summary>
		/// Pixel width of each bar; 0 makes DrawToGraphics fit the bars to the plot width.
		/// </summary>
		public int BarWidth = 0;

		public BarChart()
		{
		}

		/// <summary>
		/// Fields keep their defaults when the dataset has no matching chart type or no chart row.
		/// </summary>
		public BarChart(BarChartData ds)
		{
			this.LoadFromDataSet(ds);
		}

		public void AssignBarsToItems()
		{
			foreach (BarChartItem item in this.Items)
			{
				foreach (BarChartBar bar in this.Bars)
				{					
					// Bars an item already has keep their values; only missing bars are added,
					// with 0.
					if (!item.Values.Contains(bar))
					{
						item.Values.Add(bar, 0);
					}
				}
			}
		}

		/// <summary>
		/// Set by DrawToGraphics and read by the Width and Height setters.
		/// </summary>
		private int titleHeight = 0;
		private int xLabelHeight = 0;
		private int yLabelWidth = 0;
		public void DrawToGraphics(Graphics g)
		{
			this.DrawToGraphics(g, 0, 0);
		}

		public void DrawToGraphics(Graphics g, int locx, int locy)
		{
			// Height of one text line, used to size the legend rows, the swatches and the y-axis
			// labels.
			SizeF SampleFontSize = g.MeasureString("0", this.Font);
			g.FillRectangle(new SolidBrush(this.BackgroundColor), 
				locx, locy, this.Width, this.Height);

			// Text color at an alpha of 64, used for the horizontal grid lines.
			Color GridColor = Color.FromArgb(64, this.TextColor.R, this.TextColor.G, this.TextColor.B);
    
			StringFormat watermarkFormat = new StringFormat();
			watermarkFormat.Alignment = StringAlignment.Center;

			// A large light-gray repeated text is drawn right after the background, so everything
			// drawn later lands on top of it.
			g.DrawString("S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  ",
				new Font("Tahoma", 80, GraphicsUnit.Pixel), 
				new SolidBrush(Color.LightGray), 
				new RectangleF(locx, locy, this.Width, this.Height), watermarkFormat);

			StringFormat titleFormat = new StringFormat();
			titleFormat.Alignment = StringAlignment.Center;

			SizeF TitleSize = g.MeasureString(this.Name, this.Font, this.Width, titleFormat);
			g.DrawString(this.Name, this.Font, new SolidBrush(this.TextColor), 
				new RectangleF(locx, locy, this.Width, TitleSize.Height), titleFormat);
			// Stored for the Height setter's minimum.
			titleHeight = (int)TitleSize.Height;

			//----legend--------------
			if (this.LegendWidth > 15)
			{
				// The legend starts below the title, in the rightmost LegendWidth pixels. Each
				// name is indented 15 pixels to leave room for a 12-pixel swatch drawn 2 pixels
				// below the top of its row.
				int legendY = (int)TitleSize.Height + locy;
				g.DrawString("Legend :", this.Font, 
					new SolidBrush(this.TextColor),
					new RectangleF(Width - this.LegendWidth + locx, legendY, this.LegendWidth, SampleFontSize.Height));

				legendY += (int)SampleFontSize.Height;
				foreach (BarChartBar bar in this.Bars)
				{
					SizeF NameSize = g.MeasureString(bar.Name, this.Font, this.LegendWidth - 15);
					g.DrawString(bar.Name, this.Font, new SolidBrush(this.TextColor),
						new RectangleF(Width - this.LegendWidth + 15 + locx, legendY, this.LegendWidth - 15, NameSize.Height));
					if (bar.UseHatchStyle)
					{
						g.FillRectangle(new HatchBrush(bar.Style, this.TextColor, bar.Color),
							Width - this.LegendWidth + locx, legendY + 2, 12, (int)SampleFontSize.Height - 3);
					}
					else
					{
						g.FillRectangle(new SolidBrush(bar.Color), 
							Width - this.LegendWidth + locx, legendY + 2, 12, (int)SampleFontSize.Height - 3);
					}

					g.DrawRectangle(new Pen(new SolidBrush(this.TextColor)),
						Width - this.LegendWidth + locx, legendY + 2, 12, (int)SampleFontSize.Height - 3);

					// Rows advance by the measured name height, so a name that wraps in the
					// narrower column pushes the next row down.
					legendY += (int)NameSize.Height;
				}
			}
      
			//----area--------------
			Rectangle area = new Rectangle(
				locx, 
				(int)TitleSize.Height + locy, 
				this.Width - this.LegendWidth - 10, 
				this.Height - (int)TitleSize.Height);
         
			//----y axis title------------------------------------
			StringFormat yTitleFormat = new StringFormat();
			yTitleFormat.Alignment = StringAlignment.Center;		
			// Measured with the area height as the wrap width before the vertical flag is set, so
			// the measured height is the thickness of the rotated title and becomes its column
			// width.
			SizeF YAxisTitleSize = g.MeasureString(this.YAxisLabel, this.Font, area.Height, yTitleFormat);
			yTitleFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			g.DrawString(this.YAxisLabel, this.Font, new SolidBrush(this.TextColor), 
				new RectangleF(area.X, area.Y, YAxisTitleSize.Height, area.Height), yTitleFormat);
			yLabelWidth = (int)YAxisTitleSize.Height;

			//----x axis title------------------------------------
			StringFormat xTitleFormat = new StringFormat();
			xTitleFormat.Alignment = StringAlignment.Center;										
			SizeF XAxisTitleSize = g.MeasureString(this.XAxisLabel, this.Font, area.Width, xTitleFormat);
			g.DrawString(this.XAxisLabel, this.Font, new SolidBrush(this.TextColor), 
				new RectangleF(area.X, area.Bottom - XAxisTitleSize.Height , area.Width, XAxisTitleSize.Height), xTitleFormat);
			xLabelHeight = (int)XAxisTitleSize.Height;

			//----bar area--------------
			Rectangle divideArea = new Rectangle((int)YAxisTitleSize.Height + this.YAxisLabelPadding + 3 + area.X, 
				area.Y, 
				area.Width - (int)YAxisTitleSize.Height - this.YAxisLabelPadding, 
				area.Height - (int)XAxisTitleSize.Height - this.XAxisLabelPadding);

			// A new group starts at each bar that does not stack, so sum holds the running total of
			// the stack just closed; the group is closed again after the loop.
			int MinValue = int.MaxValue;
			int MaxValue = int.MinValue;
			foreach (BarChartItem item in this.Items)
			{
				int sum = 0;
				foreach (BarChartBar bar in this.Bars)
				{
					if (bar.StackOnPreviousBar)
					{
						sum += (int)item.Values[bar];
					}
					else
					{
						MinValue = Math.Min(sum, MinValue);
						MaxValue = Math.Max(sum, MaxValue);
						sum = (int)item.Values[bar];
					}
				}
				MinValue = Math.Min(sum, MinValue);
				MaxValue = Math.Max(sum, MaxValue);

				// A second pass adds each non-stacked value on its own. With a plain 10 followed
				// by a stacked -30, the first pass records only 0 and the total -20, and this pass
				// adds 10.
				foreach (BarChartBar bar in Bars)
				{
					if (!bar.StackOnPreviousBar)
					{
						MinValue = Math.Min(MinValue, (int)item.Values[bar]);
						MaxValue = Math.Max(MaxValue, (int)item.Values[bar]);
					}
				}
			}

			// Widening the range to include zero gives the bars a zero baseline; values from 5 to
			// 30 give a range of 0 to 30 before rounding to the step.
			MinValue = MinValue > 0?0:MinValue;
			MaxValue = MaxValue < 0?0:MaxValue;
			// A step picked for a scale of 0 is for this draw only: it goes to this local, so the
			// field keeps 0 for later draws and for saving.
			int YAxisLabelScale = this.YAxisLabelScale;
			//----auto set scale------
			{
				// A scale of 0 means automatic: powerOfTen becomes the largest power of ten not
				// above MaxValue, and the scale is a tenth of MaxValue rounded up to it. With
				// MaxValue 347, powerOfTen is 100, roundedMax is 400 and the scale is 40.
				if (YAxisLabelScale == 0)
				{
					int powerOfTen = 1;
					while(MaxValue >= powerOfTen * 10)
						powerOfTen *= 10;

					int roundedMax = Lib.RoundToNearest(MaxValue, powerOfTen, "ceil");
					// Kept at 1 or more, so an automatic step never stalls the label loop.
					YAxisLabelScale = Math.Max(roundedMax / 10, 1);
				}

				// Both ends are widened to multiples of the step, so the bottom and top labels sit
				// on the plot edges.
				MinValue = Lib.RoundToNearest(MinValue, YAxisLabelScale, "floor");
				MaxValue = Lib.RoundToNearest(MaxValue, YAxisLabelScale, "ceil");
			}
			//----draw y axis labels------
			// Data units per pixel; a flat range, as when every value is 0, would give zero and
			// divide by zero below, so it falls back to 1.
			float YRatio = (float)(MaxValue - MinValue) / divideArea.Height;
			if (YRatio == 0)
				YRatio = 1;
      
			StringFormat sfYLabel = new StringFormat();
			sfYLabel.Alignment = StringAlignment.Far;

			g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1), 
				new Point(divideArea.X, divideArea.Y), 
				new Point(divideArea.X, divideArea.Bottom));

			// Labels run up from MinValue by the step, and each next y comes from that value's
			// offset above MinValue. With a range of -20 to 40, a step of 20 and a 120-pixel plot,
			// YRatio is 0.5, and the labels -20, 0, 20 and 40 fall 0, 40, 80 and 120 pixels above
			// the bottom.
			int y = divideArea.Bottom;
			for (int i = MinValue; i <= MaxValue; i += YAxisLabelScale)
			{
				if (this.ShowXAxisGrid == true)
					g.DrawLine(new Pen(new SolidBrush(GridColor), 1), 
						new Point(divideArea.X, y), 
						new Point(divideArea.Right, y));
				g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1), 
					new Point(divideArea.X - 3, y), 
					new Point(divideArea.X, y));
				// Each label is right-aligned in a box YAxisLabelPadding wide just left of its
				// tick, and centered vertically on the line.
				g.DrawString(i.ToString(), this.Font, new SolidBrush(this.TextColor),
					new RectangleF(divideArea.X - YAxisLabelPadding - 3, y - SampleFontSize.Height / 2, this.YAxisLabelPadding, SampleFontSize.Height),
					sfYLabel);

				y = divideArea.Bottom - (int)((i - MinValue + YAxisLabelScale) / YRatio);
			}

			g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1), 
				new Point(divideArea.X, divideArea.Bottom),
				new Point(divideArea.Right, divideArea.Bottom));

			//----draw bar and x axis labels------
			int eachBarWidth = this.BarWidth;
			// Automatic width counts bar slots: half a slot before and after each item, one per
			// non-stacked bar, and one more when a stacked value changes sign from the one before
			// it, since that part is drawn beside the stack. With 3 items of 2 plain bars, barSlots
			// is 9 and each bar is a ninth of the area.
			if (this.BarWidth == 0)
			{
				float barSlots = 0.5f;
				foreach (BarChartItem item in this.Items)
				{
					bool first = true;
					bool prevPositive = true;
					foreach (BarChartBar bar in this.Bars)
					{
						if (bar.StackOnPreviousBar && !first)
						{
							if (prevPositive != ((int)item.Values[bar] > 0))
							{
								barSlots += 1f;
							}
						}
						else
							barSlots += 1f;
						prevPositive = ((int)item.Values[bar] > 0);
						first = false;
					}
					barSlots += 0.5f;
				}

				eachBarWidth = (int)(divideArea.Width / barSlots);
			}

			// Starts half a bar left of the axis because every non-stacked bar first moves leftPos
			// one width right, which leaves the first bar half a width from the axis.
			int leftPos =  (int)(eachBarWidth * -0.5) + divideArea.X;
			// Pixel height of the zero line above the plot bottom: 40 in the label example above,
			// and 0 when the range starts at zero.
			int zeroPos = (int)(-MinValue / YRatio);

			StringFormat xLabelFormat = new StringFormat();
			xLabelFormat.Alignment = StringAlignment.Center;

			if (XAxisLabelVertical)
				xLabelFormat.FormatFlags = StringFormatFlags.DirectionVertical;

			StringFormat valueFormat = new StringFormat();
			valueFormat.FormatFlags = StringFormatFlags.DirectionVertical;

			foreach (BarChartItem item in this.Items)
			{
				bool first = true;
				int iTotal = 0;
				int prevValue = 0;
				// Center of the item's first bar slot, where its x-axis label box starts.
				int textPosX = leftPos + eachBarWidth / 2;
				foreach (BarChartBar bar in this.Bars)
				{
					int itemValue = (int)item.Values[bar];
					// A stacked value stays in the current column unless its sign differs from the
					// value before it; then it moves one width right.
					if (bar.StackOnPreviousBar && !first)
					{
						if ((prevValue > 0) != (itemValue > 0))
							leftPos += eachBarWidth;

						// The top edge uses the stack's running total plus this value when
						// positive, so positive parts sit on the stack and negative parts hang
						// down from it.
						int h = (int)((((itemValue) >0?itemValue:0) + iTotal) / YRatio);
						// For example, a base of 10 and a stacked 5 with YRatio 0.5 give h of 30
						// and h2 of 10, so the segment spans 20 to 30 pixels above the zero line.
						int h2 = Math.Abs((int)(itemValue / YRatio));
						if (bar.UseHatchStyle)
						{
							g.FillRectangle(new HatchBrush(bar.Style, this.TextColor, bar.Color),
  leftPos, divideArea.Bottom - h - zeroPos, eachBarWidth, h2);
						}
						else
						{
							g.FillRectangle(new SolidBrush(bar.Color),
								leftPos, divideArea.Bottom - h - zeroPos, eachBarWidth, h2);
						}

						g.DrawRectangle(new Pen(new SolidBrush(this.TextColor)),
							leftPos, divideArea.Bottom - h - zeroPos, eachBarWidth, h2);

						if (bar.ShowValueOnBar)
						{
							// The value is written vertically inside the bar's own rectangle, in a
							// color that Lib.GetGrayScaleContrastColor derives from the bar color.
							// The leading space offsets the text from the edge.
							g.DrawString(" " + itemValue.ToString(), this.Font, 
								new SolidBrush(Lib.GetGrayScaleContrastColor(bar.Color)), 
								new RectangleF(leftPos, divideArea.Bottom - h - zeroPos, eachBarWidth, h2),
								valueFormat); 
						}
					}
					else
					{
						leftPos += eachBarWidth;
						// Positive bars rise from the zero line by iHeight; negative bars start at
						// the zero line and extend down by its absolute value.
						int iHeight = (int)(itemValue / YRatio);

						if (bar.UseHatchStyle)
						{
							g.FillRectangle(new HatchBrush(bar.Style, this.TextColor, bar.Color),
								leftPos, divideArea.Bottom - zeroPos - (iHeight > 0? iHeight: 0), eachBarWidth, Math.Abs(iHeight));
						}
						else
						{
							g.FillRectangle(new SolidBrush(bar.Color),
								leftPos, divideArea.Bottom - zeroPos - (iHeight > 0? iHeight: 0), eachBarWidth, Math.Abs(iHeight));
						}

						g.DrawRectangle(new Pen(new SolidBrush(this.TextColor)),
							leftPos, divideArea.Bottom - zeroPos - (iHeight > 0? iHeight: 0), eachBarWidth, Math.Abs(iHeight));

						if (bar.ShowValueOnBar)
						{
							g.DrawString(" " + itemValue.ToString(), this.Font, 
								new SolidBrush(Lib.GetGrayScaleContrastColor(bar.Color)), 
								new RectangleF(leftPos, divideArea.Bottom - zeroPos - (iHeight > 0? iHeight: 0), eachBarWidth, Math.Abs(iHeight)),
								valueFormat); 
						}
					}
					// A stacked bar adds to the running total of its stack, so the next stacked bar
					// sits on the whole stack below it.
					iTotal = (bar.StackOnPreviousBar && !first) ? iTotal + itemValue : itemValue;
					prevValue = itemValue;
					first = false;
				}
				// Half a width of space closes the group.
				leftPos += (int)(eachBarWidth * 0.5);

				// The label box runs from the center of the first slot to one width past the end
				// of the group, XAxisLabelPadding high, just below the x axis.
				g.DrawString(item.Name, this.Font, new SolidBrush(this.TextColor), 
					new RectangleF(textPosX, divideArea.Bottom, leftPos - textPosX + eachBarWidth, XAxisLabelPadding), xLabelFormat);
			}

			//------for draw zero line---------
			if (MinValue < 0)
				g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1), 
					new Point(divideArea.X, divideArea.Bottom - (int)(-MinValue / YRatio)),
					new Point(divideArea.Right, divideArea.Bottom - (int)(-MinValue / YRatio)));

			//----draw border------
			if (this.BorderWidth > 0)
				g.DrawRectangle(new Pen(new SolidBrush(this.TextColor), this.BorderWidth), 
					locx, locy, Width - 1, Height - 1);

		}

		private void LoadFromDataSet(BarChartData ds)
		{
			// The saved type name has the old namespace replaced by the new one before it is
			// compared with this class's full name, so charts saved under either namespace load.
			// Any other type leaves the chart unchanged.
			if (ds.ChartType.Rows.Count > 0 && 			       	
				((BarChartData.ChartTypeRow)(ds.ChartType.Rows[0])).Type.Replace(ChartLib.oldNameSpace, ChartLib.newNameSpace) == this.GetType().ToString())
			{
				// Only the first chart row is read.
				if (ds.BarChart.Rows.Count <= 0)
					return;

				BarChartData.BarChartRow row = (BarChartData.BarChartRow)ds.BarChart.Rows[0];

				this.Name = row.Name;
				this.LegendWidth = row.LegendWidth;
				this.BorderWidth = row.BorderWidth;
				this.BackgroundColor = Color.FromArgb(row.BackgroundColor);
				this.TextColor = Color.FromArgb(row.TextColor);
				// Font and style are read from the two columns that SaveToDataSet fills from
				// Font.ToString and Font.Style.
				this.Font = Lib.ParseFont(row.Font, row.FontStyle);
				this.YAxisLabel = row.YAxisLabel;
				this.XAxisLabel = row.XAxisLabel;
				this.YAxisLabelScale = row.YAxisLabelScale;
				this.YAxisLabelPadding = row.YAxisLabelPadding;
				this.XAxisLabelPadding = row.XAxisLabelPadding;
				// Width and Height go through their setters, after the legend width and paddings
				// they are checked against, so saved sizes below those minimums are raised.
				this.Width = row.Width;
				this.Height = row.Height;
				this.XAxisLabelVertical = row.XAxisLabelVertical;
				this.ShowXAxisGrid = row.ShowXAxisGrid;
				this.BarWidth = row.BarWidth;

				BarChartData.BarChartBarRow[] barRows =	row.GetBarChartBarRows();
				this.Bars.Clear();
				for (int i = 0; i < barRows.Length; i++)
				{
					this.Bars.Add(new BarChartBar(barRows[i]));
				}

				BarChartData.BarChartItemRow[] itemRows = row.GetBarChartItemRows();				
				this.Items.Clear();
				for (int i = 0; i < itemRows.Length; i++)
				{
					// Bars are rebuilt before items because each item is built against this Bars
					// list.
					this.Items.Add(new BarChartItem(itemRows[i], this.Bars));
				}
			}

		}

		public DataSet SaveToDataSet()
		{
			BarChartData ds = new BarChartData();
      
			BarChartData.ChartTypeRow row1 = ds.ChartType.NewChartTypeRow();
			ds.ChartType.Rows.Add(row1);
			// Written as the full class name that LoadFromDataSet compares against.
			row1.Type = this.GetType().ToString();
			row1.DsType = ds.GetType().ToString();
      
			BarChartData.BarChartRow row = ds.BarChart.NewBarChartRow();
			// Each row is added to its table before its fields are filled.
			ds.BarChart.Rows.Add(row);

			row.Name = this.Name;
			row.Width = this.Width;
			row.Height = this.Height;
			row.LegendWidth = this.LegendWidth;
			row.BorderWidth = this.BorderWidth;
			row.BackgroundColor = this.BackgroundColor.ToArgb();
			row.TextColor = this.TextColor.ToArgb();
			row.Font = this.Font.ToString();
			row.FontStyle = (int)this.Font.Style;
			row.YAxisLabel = this.YAxisLabel;
			row.XAxisLabel = this.XAxisLabel;
			row.YAxisLabelScale = this.YAxisLabelScale;
			row.YAxisLabelPadding = this.YAxisLabelPadding;
			row.XAxisLabelPadding = this.XAxisLabelPadding;
			row.XAxisLabelVertical = this.XAxisLabelVertical;
			row.ShowXAxisGrid = this.ShowXAxisGrid;
			row.BarWidth = this.BarWidth;

			foreach (BarChartBar bar in this.Bars)
			{
				BarChartData.BarChartBarRow barRow = ds.BarChartBar.NewBarChartBarRow();
				ds.BarChartBar.Rows.Add(barRow);
				// Links the bar row to the chart row; this link is how GetBarChartBarRows finds
				// the bar on load.
				barRow.BarChartRow = row;
        
				bar.SaveToDataRow(barRow);
			}

			foreach (BarChartItem item in this.Items)
			{
				BarChartData.BarChartItemRow itemRow = ds.BarChartItem.NewBarChartItemRow();
				ds.BarChartItem.Rows.Add(itemRow);

				itemRow.BarChartRow = row;
				// Items are saved with the Bars list so their values can be written bar by bar.
				item.SaveToDataRow(itemRow, this.Bars);
			}

			return ds;
		}
	}
}
