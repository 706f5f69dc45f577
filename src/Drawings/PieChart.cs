using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Data;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Pie chart
	/// </summary>
	public class  PieChart : IVectorImage
	{
        public string Name = "";

		private int width = 300;

		private int height = 200;

		/// <summary>
		/// Chart's padding
		/// </summary>
		public int PiePadding = 40;

		/// <summary>
		/// Width of legend at right
		/// </summary>
		public int LegendWidth = 100;

		/// <summary>
		/// Width of border, 0 or less to remove border
		/// </summary>
		public float BorderWidth = 1;

		/// <summary>
		/// Shadow size, 0 or les means no shadow
		/// </summary>
		public int ShadowDepth = 3;

		/// <summary>
		/// Shadow color
		/// </summary>
		public Color ShadowColor = Color.Silver;

		/// <summary>
		/// Background color of the image
		/// </summary>
		public Color BackgroundColor = Color.White;

		/// <summary>
		/// Text color
		/// </summary>
		public Color TextColor = Color.Black;

		/// <summary>
		/// Font
		/// </summary>
        public Font Font = new Font("Tahoma", 8);

		/// <summary>
		/// Items to display
		/// </summary>
		public ArrayList Items = new ArrayList();

		/// <summary>
		/// title height
		/// </summary>
		private int titleHeight = 0;
		
		
		/// <summary>
		/// Width of Chart
		/// </summary>
		public int Width
		{
			get{return width;}
			set
			{
				//size is at least used by 
				//  PiePadding * 2 + LegendWidth + 10
				int w = LegendWidth + PiePadding * 2 + 10;
				// With the defaults the minimum width is 100 + 80 + 10 = 190.
				width = Math.Max(value, w);
			}
		}

		/// <summary>
		/// Height of Chart
		/// </summary>
		public int Height
		{
			get{return height;}
			set
			{
				//size is at least used by 
				//  PiePadding * 2 + Title + 10
				int h = titleHeight + PiePadding * 2 + 10;
				// This uses the title height measured by the most recent draw. For example, a 13
				// px title and the default padding give a minimum of 103.
				height = Math.Max(value, h);
			}
		}


		/// <summary>
		/// Initialize new pie chart
		/// </summary>
		public PieChart()
		{
		}

		/// <summary>
		/// Intialize new pie chart
		/// </summary>
		/// <param name="ds">DataSource</param>
		public PieChart(PieChartData ds)
		{
			LoadFromDataSet(ds);
		}

		/// <summary>
		/// Draws the chart to Graphics object
		/// </summary>
		/// <param name="g"></param>
		public void DrawToGraphics(Graphics g)
		{
			DrawToGraphics(g, 0, 0);
		}

		/// <summary>
		/// Draws the chart to Graphics object at locX, locY
		/// </summary>
		/// <param name="g"></param>
		/// <param name="locx"></param>
		/// <param name="locy"></param>
		public void DrawToGraphics(Graphics g, int locx, int locy)
		{	
			//legend items will be 15px height at least
			SizeF legendItemSize = g.MeasureString("00.00%", Font);

			//background color
			g.FillRectangle(
							new SolidBrush(BackgroundColor), 
							locx, locy, 
							Width, Height);

            // watermark
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            g.DrawString(
                            "S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  S A M P L E  O N L Y  ",
                            new Font("Tahoma", 80, GraphicsUnit.Pixel),
                            new SolidBrush(Color.LightGray),
                            new RectangleF(locx, locy, Width, Height),
                            sf);

            // chart title
            StringFormat sfTitle = new StringFormat();
            sfTitle.Alignment = StringAlignment.Center;
            SizeF titleSize = g.MeasureString(Name, Font, Width, sfTitle);

            g.DrawString(
                Name,
                Font,
                new SolidBrush(TextColor),
                new RectangleF(locx, locy, Width, titleSize.Height),
                sfTitle);

            //Title and Legend
            titleHeight = (int)titleSize.Height;

            // Each legend row reserves 15 px for the color box and a gap, so a legend this narrow
            // or narrower is not drawn at all.
            if (LegendWidth > 15)
            {
                float lastLegendHeight = titleSize.Height + locy;	//height from top of legend used to draw each item in legend
                //legend title
                g.DrawString("Legend :", Font, new SolidBrush(TextColor), new RectangleF(Width - LegendWidth + locx, lastLegendHeight, LegendWidth, legendItemSize.Height));
                //next item
                lastLegendHeight += legendItemSize.Height;

                //now draw each legend item
                foreach (PieChartItem item in Items)
                {
                    //draw the item, if item's name too long, auto wrap to more lines
                    SizeF realSize = g.MeasureString(item.Name, Font, LegendWidth - 15);
                    // Text starts 15 px in, after the 12 px box and a 3 px gap, and wraps within
                    // the remaining width.
                    g.DrawString(item.Name, Font, new SolidBrush(TextColor), new RectangleF(Width - LegendWidth + 15 + locx, lastLegendHeight, LegendWidth - 15, realSize.Height));

                    //draw legend color box, side of box
                    if (item.UseHatchStyle)
                    {
                        // The box height is one row height minus 3, drawn 2 px down so it sits
                        // inside the first text line.
                        g.FillRectangle(new HatchBrush(item.Style, TextColor, item.Color), Width - LegendWidth + locx, lastLegendHeight + 2, 12, (int)legendItemSize.Height - 3);
                    }
                    else
                    {
                        g.FillRectangle(new SolidBrush(item.Color), Width - LegendWidth + locx, lastLegendHeight + 2, 12, (int)legendItemSize.Height - 3);
                    }
                    g.DrawRectangle(new Pen(new SolidBrush(TextColor)), Width - LegendWidth + locx, lastLegendHeight + 2, 12, (int)legendItemSize.Height - 3);
                    //set position for next item (next time)
                    lastLegendHeight += realSize.Height;
                }//of foreach

            }//of if

            //Pie Chart
            Point center = new Point();
            // The pie is centered in the area left of the legend and below the title. For example,
            // Width 300 and LegendWidth 100 give X 100.
            center.X = (int)Math.Round((Width - LegendWidth) / 2.0) + locx;
            // Math.Round rounds halves to even. For example, Height 200 and a title 13 px high
            // give 106.5, which becomes 106.
            center.Y = (int)Math.Round((Height - titleSize.Height) / 2.0 + titleSize.Height) + locy;
            
            //radius
            int r = (int)Math.Min(center.X - PiePadding - locx, center.Y - titleSize.Height - PiePadding - locy);

            //now draw the pie chart, draw from -90 degree;
            int lastAngle = -90;

            //draw shadow
            if (ShadowDepth > 0)
            { 
                // Every shadow is drawn in a separate pass before any slice, so a shadow never
                // covers a slice drawn earlier.
                foreach (PieChartItem item in Items)
                {
                    if (item.Value > 0)
                    {
                        //current slice's degree
                        int beta = (int)(360 * item.Value);
                        // Value is a fraction of the whole pie and the sweep is truncated to whole
                        // degrees. For example, 0.25 gives 90 degrees but 0.333 gives 119, so the
                        // slices can leave a small gap before -90. The angle is the slice bisector
                        // and is used for the offset, the pointer and the label.
                        int angle = beta / 2 + lastAngle;	//middle
                        int offsetx = 0;
                        int offsety = 0;
				
                        // An offset pushes the slice out along its bisector. For example, Offset
                        // 10 at angle 0 moves it 10 px right, and at angle 90 it moves 10 px down,
                        // because GDI+ angles run clockwise with y pointing down.
                        if (item.Offset > 0)
                        {
                            offsetx = (int)(item.Offset * Math.Cos(angle / 180.0 * Math.PI));
                            offsety = (int)(item.Offset * Math.Sin(angle / 180.0 * Math.PI));
                            //offset
                            center.X += offsetx;
                            center.Y += offsety;
                        }
				
                        //slice shadow first
                        g.FillPie(new SolidBrush(ShadowColor), center.X - r + ShadowDepth, center.Y - r + ShadowDepth, r * 2, r * 2, lastAngle, beta);

                        //offset back
                        if (item.Offset > 0)
                        {							
                            // Restore the shared center so the next slice starts from the
                            // unshifted pie.
                            center.X -= offsetx;
                            center.Y -= offsety;
                        }

                        //and update last angle to calc next slice
                        lastAngle = lastAngle + beta;
                    }
                }
            }

            //draw again the slices
            lastAngle = -90;

            foreach (PieChartItem item in Items)
            {
                if (item.Value > 0)
                {
                    //current slice's degree
                    int beta = (int)(360 * item.Value);
                    int angle = beta / 2 + lastAngle;	//middle

                    int offsetx = 0;
                    int offsety = 0;

                    // Half the width of a sample "00.00%" label roughly centers the text on the
                    // pointer end.
                    int offsetTextx = (int)(-legendItemSize.Width / 2);
                    int offsetTexty = 0;
                    // Angles outside 0..180 point into the upper half, so the label is raised by
                    // one text height to sit above the pointer end instead of over it.
                    if (angle >= 180 || angle <= 0)
                    {
                        offsetTexty = (int)(-legendItemSize.Height);
                    }
                    //Region - offset the piece if needed
                    if (item.Offset > 0)
                    {
                        offsetx = (int)(item.Offset * Math.Cos(angle / 180.0 * Math.PI));
                        offsety = (int)(item.Offset * Math.Sin(angle / 180.0 * Math.PI));
                        //offset
                        center.X += offsetx;
                        center.Y += offsety;
                    }

                    //slice

                    if (item.UseHatchStyle)
                    {
                        g.FillPie(new HatchBrush(item.Style, TextColor, item.Color), center.X - r, center.Y - r, r * 2, r * 2, lastAngle, beta);
                    }
                    else
                    {
                        g.FillPie(new SolidBrush(item.Color), center.X - r, center.Y - r, r * 2, r * 2, lastAngle, beta);
                    }

                    //slice border
                    g.DrawPie(new Pen(new SolidBrush(TextColor)), center.X - r, center.Y - r, r * 2, r * 2, lastAngle, beta);
                    //slice item value 
                    if (item.Value > 0)
                    {
                        //pointer
                        g.DrawLine(
                                        new Pen(new SolidBrush(TextColor)),
                                        new Point(
                                                        (int)(center.X + (r - 10) * Math.Cos(angle / 180.0 * Math.PI)),
                                                        (int)(center.Y + (r - 10) * Math.Sin(angle / 180.0 * Math.PI))),
                                        new Point(
                                                        (int)(center.X + (r + 20) * Math.Cos(angle / 180.0 * Math.PI)),
                                                        (int)(center.Y + (r + 20) * Math.Sin(angle / 180.0 * Math.PI))));

                        //value
                        g.DrawString(
                                        (item.Value * 100).ToString(".00") + "%",
                                        Font,
                                        new SolidBrush(TextColor),
                                        (int)(center.X + (r + 20) * Math.Cos(angle / 180.0 * Math.PI)) + offsetTextx,
                                        (int)(center.Y + (r + 20) * Math.Sin(angle / 180.0 * Math.PI)) + offsetTexty);

                    }
                    //going back (offset)
                    if (item.Offset > 0)
                    {
                        // Undo this slice's offset so later slices and the shadow pass keep the
                        // same center.
                        center.X -= offsetx;
                        center.Y -= offsety;
                    }

                    //and update last angle to calc next slice
                    lastAngle = lastAngle + beta;

                }
            }//new of foreach

            //Chart's border
            if (BorderWidth > 0)
            {
                // Width - 1 and Height - 1 keep the right and bottom border lines inside the chart
                // area.
                g.DrawRectangle(new Pen(new SolidBrush(TextColor), BorderWidth), locx, locy, Width - 1, Height - 1);
            }
		}


		private void LoadFromDataSet(PieChartData ds)
		{
            if 
                (
                    ds.ChartType.Rows.Count > 0
                    && ((PieChartData.ChartTypeRow)ds.ChartType.Rows[0]).Type.Replace(ChartLib.oldNameSpace, ChartLib.newNameSpace) == GetType().ToString()
                    && ds.PieChart.Rows.Count > 0
                )
			{
				//load data

				PieChartData.PieChartRow row = (PieChartData.PieChartRow)ds.PieChart.Rows[0];

                Name = row.Name;
                PiePadding = row.PiePadding;
                LegendWidth = row.LegendWidth;
                // Width and Height go through their setters, so they are clamped with the padding
                // and legend width just loaded and the title height current at this point.
                Width = row.Width;
                Height = row.Height;
                BorderWidth = row.BorderWidth;
				
                ShadowDepth = row.ShadowDepth;
                ShadowColor = Color.FromArgb(row.ShadowColor);
				BackgroundColor = Color.FromArgb(row.BackgroundColor);
				TextColor = Color.FromArgb(row.TextColor);
				Font = Lib.ParseFont(row.Font, row.FontStyle);
				
				PieChartData.PieChartItemRow[] itemRows = row.GetPieChartItemRows();

                // Loading replaces the items rather than appending to them.
                Items.Clear();

				for (int i = 0; i < itemRows.Length; i++)
				{
					// Rows come back in the order GetPieChartItemRows returns them, which sets the
					// drawing order from -90 degrees.
					Items.Add(new PieChartItem(itemRows[i]));
				}
			}
		}

		public DataSet SaveToDataSet()
		{
			PieChartData ds = new PieChartData();
			
			//save chart type
			PieChartData.ChartTypeRow typeRow = ds.ChartType.NewChartTypeRow();
			// The row is added to its table first and then filled in.
			ds.ChartType.Rows.Add(typeRow);
			// On load, this full type name is compared with GetType().ToString().
			typeRow.Type = GetType().ToString();
			typeRow.DsType = ds.GetType().ToString();

			//save chart
			PieChartData.PieChartRow chartRow = ds.PieChart.NewPieChartRow();
			ds.PieChart.Rows.Add(chartRow);
			chartRow.Name = Name;
			chartRow.Width = Width;
			chartRow.Height = Height;
            chartRow.PiePadding = PiePadding;
            chartRow.LegendWidth = LegendWidth;
            chartRow.BorderWidth = BorderWidth;
            chartRow.ShadowDepth = ShadowDepth;
			chartRow.ShadowColor = ShadowColor.ToArgb();
			chartRow.BackgroundColor = BackgroundColor.ToArgb();
			chartRow.TextColor = TextColor.ToArgb();
			// The font is saved as its string form, and LoadFromDataSet parses that string back.
			chartRow.Font = Font.ToString();
			chartRow.FontStyle = (int)Font.Style;

			//save items
            PieChartData.PieChartItemRow iRow;
			foreach (PieChartItem item in Items)
			{
				iRow = ds.PieChartItem.NewPieChartItemRow();
				ds.PieChartItem.Rows.Add(iRow);
				// Linking the row to the chart row is what lets GetPieChartItemRows find it on
				// load.
				iRow.PieChartRow = chartRow;
				item.SaveToDataRow(iRow);
			}

			return ds;
		}
	}
}
