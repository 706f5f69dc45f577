/*
 * Lays out a report section made of three cells: header, content and footer. It is filled either
 * from a DataTable plus template rows, or by loading cell IDs from a ReportData set, and it is
 * drawn page by page. The DataTable path adds defaults in steps: columns give a grid template, the
 * grid template gives header and footer templates, and the last step builds one-row header and
 * footer tables and a content table with one row per data row. A Printed flag and saved states let
 * drawing resume across pages.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;


namespace Pelvafen.GdiReport
{

public class ReportGroup	// is a container for cells of data
{
	public ReportCell Header  = new ReportCell();
	public ReportCell Content = new ReportCell();
	public ReportCell Footer  = new ReportCell();

	/// <summary>
	/// Set once a draw ends with no more pages; while set, GetDrawCommands returns an empty list
	/// until ResetStates clears it.
	/// </summary>
	bool Printed;


	public ReportGroup()
	{}
	
	public ReportGroup(DataTable tbl)
	{
		ReportCellFromDataTable(tbl);
	}

	public ReportGroup(DataTable tbl, ReportRow gridTemplateRow)
	{
		ReportCellFromDataTable(tbl, gridTemplateRow);
	}

	public ReportGroup(DataTable tbl, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRow)
	{
		ReportCellFromDataTable(tbl, headerTemplateRow, gridTemplateRow, footerTemplateRow);
	}

	internal ReportGroup(ReportData ds, int id)
	{
		// If no Group row has this ID, the three cells keep their empty defaults.
		ReportData.GroupRow[] dr = (ReportData.GroupRow[]) ds.Group.Select(ds.Group.IDColumn.ColumnName + "=" + id);	
		if (dr.Length > 0)
		{
			ReportData.GroupRow r = dr[0];
			Header  = new ReportCell(ds, r.HeaderCellID);
			Content = new ReportCell(ds, r.ContentCellID);
			Footer  = new ReportCell(ds, r.FooterCellID);
		}
	}

	void ReportCellFromDataTable(DataTable tbl)
	{

		ReportRow templateRow = new ReportRow();	// template for content

		foreach(DataColumn dc in tbl.Columns)
		{
			// Each column becomes a template cell named after the column, so the content step can
			// find that column's value by name; borders are 0.3 on left, right and top and 0 at
			// the bottom.
			ReportCell c = new ReportCell();
			templateRow.Cells.Add(c);
			c.Name = dc.ColumnName;
			c.SetBorders(0.3f, 0.3f, 0.3f, 0);
			c.SetMargins(2);
		}

		ReportCellFromDataTable(tbl, templateRow);
	}

	void ReportCellFromDataTable(DataTable tbl, ReportRow gridTemplateRow)
	{

		ReportRow headerTemplateRow = new ReportRow();	// template for header

		foreach(ReportCell c in gridTemplateRow.Cells)
		{
			ReportCell c1 = new ReportCell();
			headerTemplateRow.Cells.Add(c1);
			c1.Width		 = c.Width;
			c1.WidthSizeMode = c.WidthSizeMode;
			c1.Format.Alignment = StringAlignment.Center;
			c1.BackgroundColor = Color.Silver;
			// Header text is the template cell's Name, which is the column name when the template
			// came from the columns.
			c1.Text = c.Name;
			c1.Font = c.Font;
			c1.SetBorders(c.LeftBorderWidth, c.RightBorderWidth, c.TopBorderWidth, c.BottomBorderWidth, c.LeftBorderColor, c.RightBorderColor, c.TopBorderColor, c.BottomBorderColor);
			c1.SetMargins(c.LeftMargin, c.RightMargin, c.TopMargin, c.BottomMargin);
		}

		{
			ReportRow footerTemplateRow = new ReportRow();	// template for footer

			foreach(ReportCell c in gridTemplateRow.Cells)
			{
				ReportCell c1 = new ReportCell();
				footerTemplateRow.Cells.Add(c1);
				c1.Width		 = c.Width;
				c1.WidthSizeMode = c.WidthSizeMode;
				c1.Format.Alignment = StringAlignment.Center;
				c1.BackgroundColor = Color.Silver;
				c1.Text = c.Name;
				c1.Font = c.Font;
				c1.SetBorders(c.LeftBorderWidth, c.RightBorderWidth, c.TopBorderWidth, c.BottomBorderWidth, c.LeftBorderColor, c.RightBorderColor, c.TopBorderColor, c.BottomBorderColor);
				c1.SetMargins(c.LeftMargin, c.RightMargin, c.TopMargin, c.BottomMargin);
			}

			ReportCellFromDataTable(tbl, headerTemplateRow, gridTemplateRow, footerTemplateRow);
		}
	}

	void ReportCellFromDataTable(DataTable tbl, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRow)
	{

		// Each part is optional: a null template leaves that cell unchanged.
		if (headerTemplateRow != null)
		{
			Header.SetBorders(0);
			Header.Table = new ReportTable();
			ReportRow r = new ReportRow();
			Header.Table.Rows.Add(r);

			foreach(ReportCell c in headerTemplateRow.Cells)
			{
				ReportCell c1 = new ReportCell();
				r.Cells.Add(c1);
				c1.Width		 = c.Width;
				c1.WidthSizeMode = c.WidthSizeMode;
				c1.Format		 = c.Format;
				c1.BackgroundColor = c.BackgroundColor;
				c1.Text			 = c.Text;
				c1.Font			 = c.Font;
				c1.SetBorders(c.LeftBorderWidth, c.RightBorderWidth, c.TopBorderWidth, c.BottomBorderWidth, c.LeftBorderColor, c.RightBorderColor, c.TopBorderColor, c.BottomBorderColor);
				c1.SetMargins(c.LeftMargin, c.RightMargin, c.TopMargin, c.BottomMargin);
			}
		}

		if (gridTemplateRow != null)
		{
			Content.SetBorders(0);
			Content.Table = new ReportTable();

			// One content row per DataRow. Each template cell yields a cell holding that row's
			// value in the column of the same name. It falls back to the template's own Text when
			// there is no such column or the value is DBNull. For example, a cell named "Price" on
			// a row with Price 12.5 gets "12.5".
			foreach(DataRow dr in tbl.Rows)			// iterate through all rows
			{
				ReportRow r = new ReportRow();
				Content.Table.Rows.Add(r);

				foreach(ReportCell c in gridTemplateRow.Cells)
				{
					ReportCell c1 = new ReportCell();
					r.Cells.Add(c1);
					c1.Width		 = c.Width;
					c1.WidthSizeMode = c.WidthSizeMode;
					c1.Format		 = c.Format;
					c1.BackgroundColor = c.BackgroundColor;
					c1.Font			 = c.Font;
					c1.SetBorders(c.LeftBorderWidth, c.RightBorderWidth, c.TopBorderWidth, c.BottomBorderWidth, c.LeftBorderColor, c.RightBorderColor, c.TopBorderColor, c.BottomBorderColor);
					c1.SetMargins(c.LeftMargin, c.RightMargin, c.TopMargin, c.BottomMargin);

					try
					{
						if (tbl.Columns.Contains(c.Name) && dr[c.Name] != DBNull.Value)
							c1.Text = dr[c.Name].ToString();
						else
							c1.Text = c.Text;
					}
					catch (Exception e)
					{
						// An error reading a value is written into the cell text, so one bad value
						// doesn't stop the whole table.
						c1.Text = "<Error : " + e.Message + ">";
					}
				}
			}
		}

		if (footerTemplateRow != null)
		{
			Footer.SetBorders(0);
			Footer.Table = new ReportTable();
			ReportRow r = new ReportRow();
			Footer.Table.Rows.Add(r);

			foreach(ReportCell c in footerTemplateRow.Cells)
			{
				ReportCell c1 = new ReportCell();
				r.Cells.Add(c1);
				c1.Width		 = c.Width;
				c1.WidthSizeMode = c.WidthSizeMode;
				c1.Format		 = c.Format;
				c1.BackgroundColor = c.BackgroundColor;
				c1.Text			 = c.Text;
				c1.Font			 = c.Font;
				c1.SetBorders(c.LeftBorderWidth, c.RightBorderWidth, c.TopBorderWidth, c.BottomBorderWidth, c.LeftBorderColor, c.RightBorderColor, c.TopBorderColor, c.BottomBorderColor);
				c1.SetMargins(c.LeftMargin, c.RightMargin, c.TopMargin, c.BottomMargin);
			}
		}
	}

	/// <summary>
	/// First measures the footer, then reserves its height at the bottom of rect. It then draws the
	/// header, then the content with a lowered MaxAvailableHeight, then the footer after the
	/// content. nextRect tells the caller where to continue, and hasMorePages reports that content
	/// goes on to another page.
	/// </summary>
	internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, out RectangleF nextRect, out bool hasMorePages)
	{
		ArrayList commands = new ArrayList();
		nextRect = rect;
		hasMorePages = false;

		if (Printed == true) return commands;


		RectangleF footerRect;
		bool footerHasMorePages;
		// This measuring pass places the footer at the page-size corner, off the drawn area, and
		// its commands are discarded.
		Footer.GetDrawCommands(g, pageInfo, new RectangleF(pageInfo.PageSize.Width, pageInfo.PageSize.Height, rect.Width, rect.Height), displaydpi, out footerRect, out footerHasMorePages);
		// When the footer alone doesn't fit and rect is smaller than a full page, nothing is drawn
		// and the whole group moves to the next page.
		if (footerHasMorePages && rect.Height < pageInfo.MaxAvailableHeight)
		{
			hasMorePages = true;
			return commands;
		}
		Footer.ResetStates();

		// For example, rect height 500 and a measured height of 470 give footerSpace 30, and rect
		// shrinks to 470.
		float footerSpace = rect.Height-footerRect.Height;
		rect.Height -= footerSpace;

		RectangleF afterHeader;
		bool headerHasMorePages;
		commands.AddRange(Header.GetDrawCommands(g, pageInfo, rect, displaydpi, out afterHeader, out headerHasMorePages));
		if (headerHasMorePages == false) Header.ResetStates();
		nextRect = afterHeader;

		// pageSpace is what the header used. MaxAvailableHeight is lowered only around the content
		// call and restored after it.
		float pageSpace = rect.Height-afterHeader.Height;
		pageInfo.MaxAvailableHeight -= footerSpace+pageSpace;
		RectangleF afterContent;
		commands.AddRange(Content.GetDrawCommands(g, pageInfo, nextRect, displaydpi, out afterContent, out hasMorePages));
		nextRect = afterContent;
		pageInfo.MaxAvailableHeight += footerSpace+pageSpace;

		if (hasMorePages && footerSpace == 0)
		{
             // can't continue to print
		}
		else
		{
			RectangleF afterFooter;
			bool drawnFooterHasMorePages;
			commands.AddRange(Footer.GetDrawCommands(g, pageInfo, new RectangleF(rect.X, nextRect.Y, rect.Width, footerSpace*2), displaydpi, out afterFooter, out drawnFooterHasMorePages));
			if (drawnFooterHasMorePages == false) Footer.ResetStates();
			nextRect.Y += afterFooter.Height;
		}

		// While content continues, Printed stays false so the next page draws the group again.
		// Header and footer were reset and repeat, while Content keeps its state and carries on.
		Printed = !hasMorePages;

		return commands;
	}


	internal void ResetStates()
	{
		Printed = false;
		Header.ResetStates();
		Content.ResetStates();
		Footer.ResetStates();
	}
	
	/// <summary>
	/// LoadStates skips any null cell state, leaving that cell's current progress.
	/// </summary>
	internal ReportGroupStates SaveStates()
	{
		ReportGroupStates state = new ReportGroupStates();
		state.Printed = Printed;
		state.HeaderState = Header.SaveStates();
		state.ContentState = Content.SaveStates();
		state.FooterState = Footer.SaveStates();
		return state;
	}
	
	internal void LoadStates(ReportGroupStates s)
	{
		Printed = s.Printed;
		if (s.HeaderState != null)
			Header.LoadStates(s.HeaderState);
		if (s.ContentState != null)
			Content.LoadStates(s.ContentState);
		if (s.FooterState != null)
			Footer.LoadStates(s.FooterState);
	}
	

	/// <summary>
	/// Adds a Group row holding the IDs returned as each cell saves itself, and returns the row's
	/// ID, the key the ReportData constructor looks up.
	/// </summary>
	internal int SaveToDataSet(ReportData ds)
	{
		ReportData.GroupRow r = ds.Group.NewGroupRow();
		ds.Group.Rows.Add(r);
		r.HeaderCellID = Header.SaveToDataSet(ds, 0);
		r.ContentCellID = Content.SaveToDataSet(ds, 0);
		r.FooterCellID = Footer.SaveToDataSet(ds, 0);
		return r.ID;
	}

}

internal class ReportGroupStates
{
	internal bool Printed;
	internal ReportCellStates HeaderState;
	internal ReportCellStates ContentState;
	internal ReportCellStates FooterState;
}

}
