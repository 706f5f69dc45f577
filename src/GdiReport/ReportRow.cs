/*
 * Lays out one horizontal row of cells and produces its drawing commands for a page. Widths come
 * from absolute and percentage cells, and each cell is asked for its commands side by side. The
 * row height is the largest height any cell used. Background fills and border lines are created
 * first and stretched to that height afterwards. Progress between pages is kept in the Printed
 * flag and in the cells' states, which SaveStates and LoadStates snapshot and ResetStates clears.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml.Schema;
using System.Data;

namespace Pelvafen.GdiReport
{
	/// <summary>
	/// ReportRow is a collection of cells.  It stores each cells
	/// next print cursor, and will be printed when all cells
	/// are fully printed
	/// </summary>
	public class ReportRow
	{
		#region Variables
		private ReportCellCollection cells = new ReportCellCollection();
		/// <summary>
		/// Set once every cell has finished; while it is true, GetDrawCommands returns no commands
		/// until ResetStates clears it.
		/// </summary>
		private bool Printed;
		public bool AutoPageBreak = true;
		#endregion

		#region Properties
		public ReportCellCollection Cells
		{
			get{return this.cells;}
		}
		#endregion

		#region Constructors and Desctructors
		public ReportRow()
		{
		}

		/// <summary>
		/// Finds the Row record whose ID equals id, then loads every Cell record whose RowID equals
		/// id, in the order Select returns them. With no matching Row record, the row keeps its
		/// defaults and has no cells.
		/// </summary>
		internal ReportRow(ReportData ds, int id)
		{
			ReportData.RowRow[] rows = (ReportData.RowRow[]) ds.Row.Select(ds.Row.IDColumn.ColumnName + "=" + id);
			if (rows.Length > 0)
			{
				ReportData.RowRow row = rows[0];
				this.AutoPageBreak = row.AutoPageBreak;
				
				ReportData.CellRow[] cellrows = (ReportData.CellRow[]) ds.Cell.Select(ds.Cell.RowIDColumn.ColumnName + "=" + id);
				Cells.Clear();
				for (int i = 0;i < cellrows.Length;i ++)
					Cells.Add(new ReportCell(ds, cellrows[i].ID));
			}
		}

		#endregion
		#region public functions

		
		/// <summary>
		/// Returns this page's commands for the row placed at the top of rect. nextRect comes back
		/// as the space left below the row, and hasMorePages is true if the row must continue, or
		/// start, on a later page.
		/// </summary>
		internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, 
										 out	RectangleF nextRect, out bool hasMorePages)
		{

			ArrayList cmds = new ArrayList();
			
			nextRect = rect;
			hasMorePages = false;
			if (Printed)			
				return cmds;


			ArrayList verticalLines = new ArrayList();			
			ArrayList bottomLines = new ArrayList();
			ArrayList backgrounds = new ArrayList();			

			float maxHeight = 0; //height of row

			float cellLeft = nextRect.X;

			// Absolute widths are taken off the row width first, clamped at zero, and percentage
			// cells share what is left in proportion. Example: a row 600 wide with one absolute
			// cell of 100 and percentage cells of 1 and 3 leaves 500, split as 125 and 375.
			float availableWidth = nextRect.Width;
			float totalRelativeWidth = 0;
			foreach (ReportCell cell in this.Cells)
			{
				if (cell.WidthSizeMode == ReportCellSizeMode.Percentage)
					totalRelativeWidth += cell.Width;
				else if (cell.WidthSizeMode == ReportCellSizeMode.Absolute)
				{
					availableWidth -= cell.Width;
					availableWidth = Math.Max(0, availableWidth);
				}
			}
			
			float totalWidth = 0;
			foreach(ReportCell cell in this.Cells)
			{
				float width = cell.Width;
				if (cell.WidthSizeMode == ReportCellSizeMode.Percentage)
					width = availableWidth * cell.Width / totalRelativeWidth;
				
				totalWidth += width;
			}



			// Each cell is trial-laid-out at a point off the page with the full page height, and
			// its states are saved and restored around the trial so it does not advance. If a cell
			// would finish on a fresh page but needs more height than is left here, the whole row
			// is deferred: no commands are returned and hasMorePages is true. Example: with 1000
			// available and 700 left after the trial, the cell needs 300, so with only 200 left
			// the row moves on.
			if (this.AutoPageBreak)
			{
				//Check if we can print any cell
				foreach(ReportCell cell in this.Cells)
				{
					float width = cell.Width;
					if (cell.WidthSizeMode == ReportCellSizeMode.Percentage)
						width = availableWidth * cell.Width / totalRelativeWidth;

					
					ReportCellStates states = cell.SaveStates();
					RectangleF bounds;
					bool hasMoreData;
					cell.GetDrawCommands(g, pageInfo, new RectangleF(pageInfo.PageSize.Width, pageInfo.PageSize.Height, width, pageInfo.MaxAvailableHeight), 
									displaydpi, out bounds, out hasMoreData);
					cell.LoadStates(states);
					if ((pageInfo.MaxAvailableHeight - bounds.Height) > nextRect.Height && !hasMoreData)
					{
						hasMorePages = true;
						return cmds;
					}

				}

                
			}
			
			foreach (ReportCell cell in this.Cells)
			{
				float width = cell.Width;
				if (cell.WidthSizeMode == ReportCellSizeMode.Percentage)
					width = availableWidth * cell.Width / totalRelativeWidth;

				// The background starts with zero height and gets the row height after every cell
				// is drawn; it is added before the cell's commands so the cell draws over it.
				if (cell.ExtendBackgroundColorToBottom)
				{
					DrawColorCommand background = new DrawColorCommand();					
					background.Color = cell.BackgroundColor;
					background.Rectangle = new RectangleF(cellLeft, nextRect.Y, width, 0);
					cmds.Add(background);
					backgrounds.Add(background);
				}

				RectangleF cellBounds;
				bool cellHasMorePages;
				// Each cell gets its own column at the row top with all the height left. The
				// height it used is the height given minus the height in cellBounds, and the
				// largest such value becomes the row height.
				cmds.AddRange(cell.GetDrawCommands(g, pageInfo, 
					new RectangleF(cellLeft, nextRect.Y , width, nextRect.Height), 
					displaydpi, out cellBounds, out cellHasMorePages));

				//Get max height						
				maxHeight = Math.Max(maxHeight, nextRect.Height - cellBounds.Height);
				
				hasMorePages = hasMorePages || cellHasMorePages;		

				//Extend cell border to the bottom if not the last row
				if (cell.ExtendBordersToBottom)
				{					

					// Vertical borders start as zero-length lines at the row top; their lower ends
					// are pushed down by the row height once it is known.
					if (cell.LeftBorderWidth > 0 && cell.LeftBorderColor != Color.Transparent)
					{
						DrawLineCommand lLeft = new DrawLineCommand();
						lLeft.Color = cell.LeftBorderColor;
						lLeft.Width = cell.LeftBorderWidth;
						lLeft.Point1 = new PointF(cellLeft, nextRect.Y);					
						lLeft.Point2 = new PointF(cellLeft, nextRect.Y);		
						cmds.Add(lLeft);
						verticalLines.Add(lLeft);

					}

					if (cell.RightBorderWidth > 0 && cell.RightBorderColor != Color.Transparent)
					{
						DrawLineCommand lRight = new DrawLineCommand();
						lRight.Color = cell.RightBorderColor;
						lRight.Width = cell.RightBorderWidth;
						lRight.Point1 = new PointF(cellLeft + width, nextRect.Y);					
						lRight.Point2 = new PointF(cellLeft + width, nextRect.Y);		
						cmds.Add(lRight);
						verticalLines.Add(lRight);
					}
					
				}	

				//Extend cell border to the right if this is the last cell
				if (cell.ExtendBordersToRight)
				{					

					// With ExtendBordersToRight, the top and bottom lines run from this cell's
					// left edge to the right edge of the whole row, not just the cell.
					if (cell.TopBorderWidth > 0 && cell.TopBorderColor != Color.Transparent)
					{
						DrawLineCommand lTop = new DrawLineCommand();
						lTop.Color = cell.TopBorderColor;
						lTop.Width = cell.TopBorderWidth;
						lTop.Point1 = new PointF(cellLeft, nextRect.Y);					
						lTop.Point2 = new PointF(nextRect.X + nextRect.Width, nextRect.Y);
						cmds.Add(lTop);
					}


					// The bottom line is moved down to the row's bottom once its height is known.
					if (cell.BottomBorderWidth > 0 && cell.BottomBorderColor != Color.Transparent)
					{
						DrawLineCommand lBottom = new DrawLineCommand();
						lBottom.Color = cell.BottomBorderColor;
						lBottom.Width = cell.BottomBorderWidth;
						lBottom.Point1 = new PointF(cellLeft, nextRect.Y);					
						lBottom.Point2 = new PointF(nextRect.X + nextRect.Width, nextRect.Y);	
						cmds.Add(lBottom);
						bottomLines.Add(lBottom);
					}
				}					

				cellLeft += width;
			}





			// A finished row is marked so later pages skip it. nextRect moves down by the row
			// height, and the remaining height is clamped at zero.
			this.Printed = !hasMorePages;
			nextRect = new RectangleF(nextRect.X, nextRect.Y + maxHeight, nextRect.Width, Math.Max(0, nextRect.Height - maxHeight));
			// These edits reach commands already in cmds, because the list holds the same command
			// objects.
			foreach(DrawLineCommand cmd in verticalLines)
				cmd.Point2.Y += maxHeight;			

			foreach(DrawLineCommand cmd in bottomLines)
			{
				cmd.Point1.Y += maxHeight;			
				cmd.Point2.Y += maxHeight;
			}

			foreach(DrawColorCommand cmd in backgrounds)
			{
				cmd.Rectangle.Height = maxHeight;
			}

			
			return cmds;
			
		}

		internal void  ResetStates()
		{
			this.Printed = false;
			foreach(ReportCell cell in this.Cells)
			{
				cell.ResetStates();
			}
		}

		/// <summary>
		/// Snapshots the Printed flag and each cell's states, in cell order, so that a trial layout
		/// can be undone with LoadStates.
		/// </summary>
		internal ReportRowStates SaveStates()
		{
			ReportRowStates states = new ReportRowStates();
			states.Printed = this.Printed;

			foreach(ReportCell cell in this.Cells)
			{
				states.CellStates.Add(cell.SaveStates());
			}

			return states;
		}

		/// <summary>
		/// Restores states by position; cells beyond the snapshot's count are left as they are.
		/// </summary>
		internal void  LoadStates(ReportRowStates s)
		{
			this.Printed = s.Printed;
			for(int i = 0;i < this.Cells.Count;i ++)
			{
				if (i < s.CellStates.Count)
					this.Cells[i].LoadStates((ReportCellStates) s.CellStates[i]);
			}
		}

		/// <summary>
		/// Adds a Row record under tableId, then saves each cell under that record's ID, read after
		/// the record is added, and returns the ID.
		/// </summary>
		internal int SaveToDataSet(ReportData ds, int tableId)
		{
			ReportData.RowRow row = ds.Row.NewRowRow();
			ds.Row.AddRowRow(row);

			row.TableID = tableId;
			row.AutoPageBreak = this.AutoPageBreak;

			foreach(ReportCell cell in Cells)
				cell.SaveToDataSet(ds, row.ID);
			return row.ID;
		}

		#endregion
		
	}
	/// <summary>
	/// Holds saved layout progress for one row: its Printed flag and one ReportCellStates per cell.
	/// </summary>
	internal class ReportRowStates
	{
		internal bool Printed = false;
		internal ArrayList CellStates = new ArrayList();
	}
}
