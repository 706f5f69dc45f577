/*
 * Lays out a report cell's contents as lists of draw commands, one page at a time, and stores the
 * cell in a ReportData set. GetDrawCommands fills as much of the given rectangle as fits, in the
 * order text, image, table, group. It advances textPosition, imagePosition and the Printed flag so
 * that the next call resumes where this one stopped, and a later part is laid out only once every
 * earlier part has finished. ResetStates, SaveStates and LoadStates rewind or snapshot that
 * progress down through the nested table and group, so the same report drawn twice needs a reset
 * between passes. SaveToDataSet writes a Cell row, and the internal constructor reads one back by
 * its ID.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace Pelvafen.GdiReport
{
	/// <summary>
	/// A box of the report. Its text, image, table and group are laid out one under another inside
	/// its borders and margins; what does not fit goes on over the next pages, from where the last
	/// page stopped.
	/// </summary>
	public class ReportCell
	{
		#region Variables
		public string Name = "";
		public string Text = "";
		public Font Font = new Font("Tahoma", 8);
		public StringFormat Format = new StringFormat();
		public Color BackgroundColor = Color.Transparent;
		// Percentage cells share what the row's Absolute cells leave, so cells left at the
		// defaults share a row equally.
		public float Width = 100;
		public ReportCellSizeMode WidthSizeMode = ReportCellSizeMode.Percentage;

		/// <summary>
		/// Widths default to 0, and AddBorder adds no command for a zero width, so a new cell draws
		/// no borders until SetBorders is called.
		/// </summary>
		public float LeftBorderWidth;
		public float RightBorderWidth;
		public float TopBorderWidth;
		public float BottomBorderWidth;
		public Color LeftBorderColor = Color.Black;
		public Color RightBorderColor = Color.Black;
		public Color TopBorderColor = Color.Black;
		public Color BottomBorderColor = Color.Black;

		public float LeftMargin;
		public float RightMargin;
		public float TopMargin;
		public float BottomMargin;

		public bool ExtendBackgroundColorToBottom;
		public bool ExtendBordersToBottom;
		public bool ExtendBordersToRight;

		/// <summary>
		/// The image is drawn in strips of whole pixel rows, with imagePosition counting the rows
		/// already placed on earlier pages.
		/// </summary>
		public Image Image;
		public ReportCellImageSizeMode ImageSizeMode = ReportCellImageSizeMode.Actual;
		public ReportTable Table;
		public ReportGroup Group;

		/// <summary>
		/// Set once every part has finished; after that GetDrawCommands returns an empty list and
		/// leaves nextRect equal to rect, so a finished cell takes no height on later pages.
		/// </summary>
		private bool Printed;
		private int textPosition;	// characters of Text already drawn
		private int imagePosition;	// pixel rows of Image already drawn
		#endregion

		#region Constructors
		public ReportCell()
		{
		}

		/// <summary>
		/// Finds the row with a Select filter on the ID column; when nothing matches, the cell
		/// keeps all its field defaults instead of failing.
		/// </summary>
		internal ReportCell(ReportData ds, int id)
		{
			ReportData.CellRow[] rows = (ReportData.CellRow[]) ds.Cell.Select(ds.Cell.IDColumn.ColumnName + "=" + id);
			if (rows.Length == 0)
				return;

			ReportData.CellRow row = rows[0];
			this.Name = row.Name;
			this.Text = row.Text;
			// Rebuilds the font from the text that Font.ToString wrote in SaveToDataSet, together
			// with the style number saved beside it.
			this.Font = Lib.ParseFont(row.Font, row.FontStyle);
			this.Format.Alignment = (StringAlignment) row.Alignment;
			this.Format.LineAlignment = (StringAlignment) row.LineAlignment;
			this.Format.FormatFlags = (StringFormatFlags) row.FormatFlags;
			this.BackgroundColor = Color.FromArgb(row.BackgroundColor);
			this.Width = row.Width;
			this.WidthSizeMode = (ReportCellSizeMode) row.WidthSizeMode;
			this.SetBorders(row.LeftBorderWidth, row.RightBorderWidth, row.TopBorderWidth, row.BottomBorderWidth,
				Color.FromArgb(row.LeftBorderColor), Color.FromArgb(row.RightBorderColor), Color.FromArgb(row.TopBorderColor), Color.FromArgb(row.BottomBorderColor));
			this.SetMargins(row.LeftMargin, row.RightMargin, row.TopMargin, row.BottomMargin);
			this.ExtendBackgroundColorToBottom = row.ExtendBackgroundColorToBottom;
			this.ExtendBordersToBottom = row.ExtendBordersToBottom;
			this.ExtendBordersToRight = row.ExtendBordersToRight;
			// The stream is left open because GDI+ needs the source stream for as long as the
			// image lives; a null column means the cell was saved without an image.
			if (!row.IsImageNull())
				this.Image = Image.FromStream(new MemoryStream(row.Image));
			this.ImageSizeMode = (ReportCellImageSizeMode) row.ImageSizeMode;
			// An ID of 0 means there is no table or group, matching the 0 that SaveToDataSet
			// writes when they are null.
			if (row.TableID != 0)
				this.Table = new ReportTable(ds, row.TableID);
			if (row.GroupID != 0)
				this.Group = new ReportGroup(ds, row.GroupID);
		}
		#endregion

		#region Borders and margins
		public void SetBorders(float width)
		{
			SetBorders(width, width, width, width);
		}

		/// <summary>
		/// The order is left, right, top, bottom, so SetBorders(0, 0, 0, 1) draws only a bottom
		/// line.
		/// </summary>
		public void SetBorders(float left, float right, float top, float bottom)
		{
			this.LeftBorderWidth = left;
			this.RightBorderWidth = right;
			this.TopBorderWidth = top;
			this.BottomBorderWidth = bottom;
		}

		public void SetBorders(float left, float right, float top, float bottom, Color leftColor, Color rightColor, Color topColor, Color bottomColor)
		{
			SetBorders(left, right, top, bottom);
			this.LeftBorderColor = leftColor;
			this.RightBorderColor = rightColor;
			this.TopBorderColor = topColor;
			this.BottomBorderColor = bottomColor;
		}

		public void SetMargins(float margin)
		{
			SetMargins(margin, margin, margin, margin);
		}

		/// <summary>
		/// The same left, right, top, bottom order as SetBorders; SetMargins(0, 0, 20, 5) leaves 20
		/// units above the content and 5 below it.
		/// </summary>
		public void SetMargins(float left, float right, float top, float bottom)
		{
			this.LeftMargin = left;
			this.RightMargin = right;
			this.TopMargin = top;
			this.BottomMargin = bottom;
		}
		#endregion

		#region Layout
		/// <summary>
		/// Lays the cell out at rect's top-left within rect's width, and as far down as rect's height
		/// allows. nextRect is rect less the height used; hasMorePages tells that a part did not fit
		/// and that the next call goes on with it.
		/// </summary>
		internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi,
			out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList cmds = new ArrayList();
			nextRect = rect;
			hasMorePages = false;
			if (this.Printed)
				return cmds;

			// The content box sits inside the border and the margin on each side. For example,
			// with rect X 50 and width 727, a border of 1 and a margin of 3 on both sides give x =
			// 54 and width = 719. The width is clamped at 0 so that a rect narrower than its
			// borders and margins never yields a negative width.
			float x = rect.X + this.LeftBorderWidth + this.LeftMargin;
			float width = Math.Max(0, rect.Width - this.LeftBorderWidth - this.LeftMargin - this.RightMargin - this.RightBorderWidth);
			float y = rect.Y + this.TopBorderWidth + this.TopMargin;
			float bottom = rect.Bottom - this.BottomMargin - this.BottomBorderWidth;

			if (this.Text != null && this.textPosition < this.Text.Length)
			{
				// LineLimit counts whole lines only, so a line cut by the page bottom goes on the
				// next page.
				StringFormat sf = (StringFormat) this.Format.Clone();
				sf.FormatFlags |= StringFormatFlags.LineLimit;
				string rest = this.Text.Substring(this.textPosition);
				int chars, lines;
				// The layout box is the content width by the height left, and chars counts the
				// characters that fit on whole lines. With 30 units left and 13-unit lines, only 2
				// lines are counted.
				SizeF size = g.MeasureString(rest, this.Font, new SizeF(width, Math.Max(0, bottom - y)), sf, out chars, out lines);
				// When not even one line fits, nothing is drawn and hasMorePages stays true, so
				// the text waits for the next page and the later parts are skipped.
				if (chars > 0)
				{
					DrawTextCommand txt = new DrawTextCommand();
					txt.Text = rest.Substring(0, chars);
					txt.Font = this.Font;
					txt.Format = this.Format;
					txt.Rectangle = new RectangleF(x, y, width, size.Height);
					cmds.Add(txt);
					y += size.Height;
					this.textPosition += chars;
				}
				// A true value here makes the image, table and group steps below skip this page,
				// because each of them checks hasMorePages first.
				hasMorePages = this.textPosition < this.Text.Length;
			}

			if (!hasMorePages && this.Image != null && this.imagePosition < this.Image.Height)
			{
				// Report units are hundredths of an inch.
				float scale = 100f / displaydpi;
				// BestFit only ever shrinks the image. An 800-pixel image at 100 dpi in a 719-wide
				// box gets a scale of 719 / 800, about 0.9, while Actual keeps the dpi scale.
				if (this.ImageSizeMode == ReportCellImageSizeMode.BestFit && this.Image.Width * scale > width)
					scale = width / this.Image.Width;
				// Only whole pixel rows that fit are taken. With 250 units left at scale 1, a
				// 400-row image places 250 rows now and the other 150 on the next page; a negative
				// space left gives rows of 0 or less, and nothing is drawn.
				int rows = Math.Min(this.Image.Height - this.imagePosition, (int)((bottom - y) / scale));
				if (rows > 0)
				{
					DrawImageCommand img = new DrawImageCommand();
					img.Image = this.Image;
					img.SrcRectangle = new RectangleF(0, this.imagePosition, this.Image.Width, rows);
					img.DestRectangle = new RectangleF(x, y, this.Image.Width * scale, rows * scale);
					cmds.Add(img);
					y += rows * scale;
					this.imagePosition += rows;
				}
				hasMorePages = this.imagePosition < this.Image.Height;
			}

			// The table and the group each report the rect left after them, and its Y is where
			// their content ended.
			RectangleF partRect;
			if (!hasMorePages && this.Table != null)
			{
				// The table's own hasMorePages replaces the cell's, so a table cut by the page
				// bottom keeps the group below it waiting.
				cmds.AddRange(this.Table.GetDrawCommands(g, pageInfo, new RectangleF(x, y, width, Math.Max(0, bottom - y)),
					displaydpi, out partRect, out hasMorePages));
				y = partRect.Y;
			}

			if (!hasMorePages && this.Group != null)
			{
				cmds.AddRange(this.Group.GetDrawCommands(g, pageInfo, new RectangleF(x, y, width, Math.Max(0, bottom - y)),
					displaydpi, out partRect, out hasMorePages));
				y = partRect.Y;
			}

			this.Printed = !hasMorePages;
			// The height used runs from the top of rect to the end of the content, plus the bottom
			// margin and border. For example, with rect.Y 80, content ending at 300, a margin of
			// 10 and a border of 1, used is 231 and nextRect starts at 311.
			float used = y + this.BottomMargin + this.BottomBorderWidth - rect.Y;
			nextRect = new RectangleF(rect.X, rect.Y + used, rect.Width, rect.Height - used);

			// The background goes under the parts and the borders over them, both as high as the
			// height used on this page.
			DrawColorCommand background = new DrawColorCommand();
			background.Color = this.BackgroundColor;
			background.Rectangle = new RectangleF(rect.X, rect.Y, rect.Width, used);
			cmds.Insert(0, background);
			// Borders run along the edges of rect, outside the margins, and stop at the height
			// used. On a page where the cell goes on, the bottom line is therefore drawn at the
			// cut.
			AddBorder(cmds, this.LeftBorderWidth, this.LeftBorderColor, rect.X, rect.Y, rect.X, rect.Y + used);
			AddBorder(cmds, this.RightBorderWidth, this.RightBorderColor, rect.Right, rect.Y, rect.Right, rect.Y + used);
			AddBorder(cmds, this.TopBorderWidth, this.TopBorderColor, rect.X, rect.Y, rect.Right, rect.Y);
			AddBorder(cmds, this.BottomBorderWidth, this.BottomBorderColor, rect.X, rect.Y + used, rect.Right, rect.Y + used);
			return cmds;
		}

		private static void AddBorder(ArrayList cmds, float width, Color color, float x1, float y1, float x2, float y2)
		{
			// A zero width or a Transparent colour adds no line command at all.
			if (width > 0 && color != Color.Transparent)
			{
				DrawLineCommand line = new DrawLineCommand();
				line.Color = color;
				line.Width = width;
				line.Point1 = new PointF(x1, y1);
				line.Point2 = new PointF(x2, y2);
				cmds.Add(line);
			}
		}
		#endregion

		#region States
		/// <summary>
		/// Must run before the same report is drawn a second time; otherwise every cell that is
		/// already Printed returns no commands.
		/// </summary>
		internal void ResetStates()
		{
			this.Printed = false;
			this.textPosition = 0;
			this.imagePosition = 0;
			if (this.Table != null)
				this.Table.ResetStates();
			if (this.Group != null)
				this.Group.ResetStates();
		}

		/// <summary>
		/// Nested states are captured only for a table or group that exists, and the others stay
		/// null.
		/// </summary>
		internal ReportCellStates SaveStates()
		{
			ReportCellStates states = new ReportCellStates();
			states.Printed = this.Printed;
			states.TextPosition = this.textPosition;
			states.ImagePosition = this.imagePosition;
			if (this.Table != null)
				states.TableStates = this.Table.SaveStates();
			if (this.Group != null)
				states.GroupStates = this.Group.SaveStates();
			return states;
		}

		/// <summary>
		/// A nested state is applied only when both the part and its saved state exist, so a
		/// mismatch between them is skipped silently.
		/// </summary>
		internal void LoadStates(ReportCellStates s)
		{
			this.Printed = s.Printed;
			this.textPosition = s.TextPosition;
			this.imagePosition = s.ImagePosition;
			if (this.Table != null && s.TableStates != null)
				this.Table.LoadStates(s.TableStates);
			if (this.Group != null && s.GroupStates != null)
				this.Group.LoadStates(s.GroupStates);
		}
		#endregion

		#region Saving
		/// <summary>
		/// Adds a Cell row under the given report row (0 for a cell of no row), with the cell's
		/// table and group saved beside it, and returns the new row's ID.
		/// </summary>
		internal int SaveToDataSet(ReportData ds, int rowId)
		{
			// The row is added to the table first; its ID is read and returned at the end, after
			// the table and group have been saved.
			ReportData.CellRow row = ds.Cell.NewCellRow();
			ds.Cell.Rows.Add(row);

			row.RowID = rowId;
			row.Name = this.Name;
			row.Text = this.Text;
			row.Font = this.Font.ToString();
			row.FontStyle = (int) this.Font.Style;
			row.Alignment = (int) this.Format.Alignment;
			row.LineAlignment = (int) this.Format.LineAlignment;
			row.FormatFlags = (int) this.Format.FormatFlags;
			row.BackgroundColor = this.BackgroundColor.ToArgb();
			row.Width = this.Width;
			row.WidthSizeMode = (int) this.WidthSizeMode;
			row.LeftBorderWidth = this.LeftBorderWidth;
			row.RightBorderWidth = this.RightBorderWidth;
			row.TopBorderWidth = this.TopBorderWidth;
			row.BottomBorderWidth = this.BottomBorderWidth;
			row.LeftBorderColor = this.LeftBorderColor.ToArgb();
			row.RightBorderColor = this.RightBorderColor.ToArgb();
			row.TopBorderColor = this.TopBorderColor.ToArgb();
			row.BottomBorderColor = this.BottomBorderColor.ToArgb();
			row.LeftMargin = this.LeftMargin;
			row.RightMargin = this.RightMargin;
			row.TopMargin = this.TopMargin;
			row.BottomMargin = this.BottomMargin;
			row.ExtendBackgroundColorToBottom = this.ExtendBackgroundColorToBottom;
			row.ExtendBordersToBottom = this.ExtendBordersToBottom;
			row.ExtendBordersToRight = this.ExtendBordersToRight;
			if (this.Image != null)
				row.Image = Lib.GetPictureBytes(this.Image);
			row.ImageSizeMode = (int) this.ImageSizeMode;
			// The table and group are saved first so that their IDs can be stored here, with 0
			// standing for none, as the loading constructor expects.
			row.TableID = this.Table == null ? 0 : this.Table.SaveToDataSet(ds);
			row.GroupID = this.Group == null ? 0 : this.Group.SaveToDataSet(ds);
			return row.ID;
		}
		#endregion
	}

	/// <summary>
	/// A snapshot of one cell's progress, holding the nested table and group states so that
	/// LoadStates can restore the whole tree.
	/// </summary>
	internal class ReportCellStates
	{
		internal bool Printed;
		internal int TextPosition;
		internal int ImagePosition;
		internal ReportTableStates TableStates;
		internal ReportGroupStates GroupStates;
	}
}
