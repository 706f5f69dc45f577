/*
 * Lays out and renders a report one page at a time, to GDI+ graphics or to a PDF page, from three
 * cells: a page header, the body content and a page footer. Each draw call asks GetDrawCommands
 * for the current page's commands, runs them, then advances the page counters, and returns whether
 * another page is needed. The cells keep their progress between calls, so pages must be requested
 * in order, and ResetStates must be called before rendering again from the start. A report can
 * also be built from, and saved to, a ReportData data set.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Collections;
using Pelvafen.Pdf;

namespace Pelvafen.GdiReport
{
	public class Report
	{
		#region Variables
		private string title = "Untitled Report";
		private ReportCell content = new ReportCell();
		private ReportCell pageHeader = new ReportCell();
		private ReportCell pageFooter = new ReportCell();
		private bool insertPageNumber = true;
		private StringAlignment pageNumberAlignment = StringAlignment.Center;

		/// <summary>
		/// Counts pages drawn since the last ResetStates; DrawToGraphics checks it to leave the
		/// watermark off the first page.
		/// </summary>
		private int pagePrinted = 0;
		/// <summary>
		/// This is the number printed on the page; it advances together with pagePrinted after each
		/// page.
		/// </summary>
		private int currentPage = 1;

		
		/// <summary>
		/// The paper settings are only read from and written to the data set here; nothing in this
		/// class applies them when drawing.
		/// </summary>
		public bool PreferredLanscape = false;
		public PaperKind PreferredPaperKind = PaperKind.A4;
		public int PreferredPaperLeftMargin = 50;
		public int PreferredPaperRightMargin = 50;
		public int PreferredPaperTopMargin = 50;
		public int PreferredPaperBottomMargin = 50;
		#endregion
		#region Properties

		public virtual string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
		public virtual ReportCell Content
		{
			get
			{
				return this.content;
			}
			set
			{
				this.content = value;
			}
		}
		public virtual ReportCell PageHeader
		{
			get
			{
				return this.pageHeader;
			}
			set
			{
				this.pageHeader = value;
			}
		}
		public virtual ReportCell PageFooter
		{
			get
			{
				return this.pageFooter;
			}
			set
			{
				this.pageFooter = value;
			}
		}
		public bool InsertPageNumber
		{
			get
			{
				return this.insertPageNumber;
			}
			set
			{
				this.insertPageNumber = value;
			}
		}
		public StringAlignment PageNumberAlignment
		{
			get
			{
				return this.pageNumberAlignment;
			}

			set
			{
				this.pageNumberAlignment = value;
			}
		}
		public int PagePrinted
		{
			get
			{
				return this.pagePrinted;
			}
		}
		#endregion
		#region Constructors & Destructors
		public Report()
		{
		}


		/// <summary>
		/// Only the first Report row is read, and with no rows every setting keeps its default.
		/// Stored integers are cast straight to StringAlignment and PaperKind, and each cell is
		/// loaded by the ID held in the row.
		/// </summary>
		public Report(ReportData ds)
		{
			if (ds.Report.Rows.Count > 0)
			{
				ReportData.ReportRow row = (ReportData.ReportRow)ds.Report.Rows[0];
				this.Title = row.Title;
				
				this.InsertPageNumber = row.InsertPageNumber;
				this.PageNumberAlignment = (StringAlignment) row.PageNumberAlignment;

				this.PageHeader = new ReportCell(ds, row.HeaderCellID);
				this.Content = new ReportCell(ds, row.ContentCellID);
				this.PageFooter = new ReportCell(ds, row.FooterCellID);

				this.PreferredPaperKind = (PaperKind) row.PaperKind;
				this.PreferredPaperLeftMargin = row.LeftMargin;
				this.PreferredPaperRightMargin = row.RightMargin;
				this.PreferredPaperTopMargin = row.TopMargin;
				this.PreferredPaperBottomMargin = row.BottomMargin;

				this.PreferredLanscape = row.Landscape;

			}
		}
		#endregion

		#region public methods

		//Draw report to graphics and return if there r more pages after printing see the current page
		public bool DrawToGraphics(Graphics gph, ReportPageInfo pageInfo)
		{
			return DrawToGraphics(gph, pageInfo, 100);
		}

		public bool DrawToGraphics(Graphics gph, ReportPageInfo pageInfo, int displaydpi)
		{	
				bool hasMorePage;

				ArrayList commands = GetDrawCommands(gph, pageInfo, displaydpi, out hasMorePage);

				//Draw the sample watermark on every page after the first
				if (this.PagePrinted >= 1)
				{
					// Sets a translation and a rotation by the angle of the page diagonal so the
					// large light gray text runs slanted across the page; ResetTransform returns
					// to identity before the page's own commands draw.
					gph.TranslateTransform(0f, -pageInfo.PageSize.Height);
					gph.RotateTransform((float)(Math.Atan(pageInfo.PageSize.Height / pageInfo.PageSize.Width) * 180 / Math.PI));
       
					StringFormat drawFormat = new StringFormat(); 
					drawFormat.Alignment = StringAlignment.Center; 

					gph.DrawString ("E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  E X A M P L E  C O R P  S A M P L E  O N L Y  ", new Font("Tahoma", 150, GraphicsUnit.Pixel), new SolidBrush(Color.LightGray), new RectangleF(0, 0, pageInfo.PageSize.Width *3, pageInfo.PageSize.Height*3), drawFormat);
					gph.ResetTransform();
				}

				// Commands flagged Cancel are skipped; the rest run in list order, so later
				// commands paint over earlier ones.
				foreach(DrawCommand cmd in commands)
				{
					if (!cmd.Cancel)
						cmd.Execute(gph);
				}

				// The counters move on only after drawing, so this page's number was the value of
				// currentPage before the increment.
				this.currentPage ++;
				this.pagePrinted ++;
				GC.Collect();
				return hasMorePage;
		}

		

		/// <summary>
		/// Follows the same page flow as DrawToGraphics but draws no watermark; the scale flag is
		/// copied onto every command, including cancelled ones, before the commands run against the
		/// PDF page.
		/// </summary>
		public bool DrawToPDF(Pelvafen.Pdf.pdfPage pdfPg, Graphics gph, int displaydpi, ReportPageInfo pageInfo, pdfDocument pdfDoc, bool scale)
		{
			bool hasMorePage;

			ArrayList commands = GetDrawCommands(gph, pageInfo, displaydpi, out hasMorePage);

			foreach(DrawCommand cmd in commands)
			{
				cmd.Scale = scale;
				if (!cmd.Cancel)
					cmd.Execute(pdfPg,pageInfo, pdfDoc, gph);
				
			}

			this.currentPage ++;
			this.pagePrinted ++;
			GC.Collect();
			return hasMorePage;
		}
		#endregion

		#region Other stuff
		/// <summary>
		/// Builds one page's commands in header, content, footer order, then adds the page number.
		/// The header band runs from the page top down to the top margin, and the footer band runs
		/// from the bottom margin edge to the page bottom. When the header or footer finishes, its
		/// states are reset so it draws from the start on the next page. The content is not reset,
		/// and only its result sets morepg.
		/// </summary>
		private ArrayList GetDrawCommands(Graphics gph, ReportPageInfo pageInfo, int displaydpi, out bool morepg)
		{
			RectangleF rect = pageInfo.MarginBounds;
			morepg = false;

			ArrayList cmds = new ArrayList();

			RectangleF headerRect;				
			bool hasMorePageH;
			cmds.AddRange(
				PageHeader.GetDrawCommands(gph, pageInfo, 
				new RectangleF(pageInfo.MarginBounds.X, 0, pageInfo.MarginBounds.Width, pageInfo.MarginBounds.Y), 
				displaydpi, out headerRect, out hasMorePageH));
			if (!hasMorePageH)
				PageHeader.ResetStates();

			RectangleF contentRect;
			bool hasMorePageC;
			cmds.AddRange(
				Content.GetDrawCommands(gph, pageInfo, rect, displaydpi, out contentRect, out hasMorePageC));
			morepg = hasMorePageC;
			
			RectangleF footerRect;
			bool hasMorePageF;
			cmds.AddRange(
				PageFooter.GetDrawCommands(gph, pageInfo, 
				new RectangleF(pageInfo.MarginBounds.X, pageInfo.MarginBounds.Y + pageInfo.MarginBounds.Height,
				pageInfo.MarginBounds.Width,pageInfo.PageSize.Height -  pageInfo.MarginBounds.Y - pageInfo.MarginBounds.Height),
				displaydpi, out footerRect, out hasMorePageF));
			if (!hasMorePageF)
				PageFooter.ResetStates();

			// The page number goes in a 50 by 25 box at the top of the footer band. Near starts at
			// the left margin and Far ends at the right margin edge. Center puts the box mid-page:
			// on a page 800 wide, x is 800 / 2 - 25 = 375. Any other alignment leaves x at 0.
			if (this.InsertPageNumber)
			{
				//Page number
				float pagex = 0;
				if (this.PageNumberAlignment == StringAlignment.Near)
				{
					pagex = pageInfo.MarginBounds.X;
				}
				else if (this.PageNumberAlignment == StringAlignment.Center)
				{
					pagex = pageInfo.PageSize.Width / 2 - 25;
				}
				else if (this.PageNumberAlignment == StringAlignment.Far)
				{
					pagex = pageInfo.MarginBounds.X + pageInfo.MarginBounds.Width - 50;
				}
				DrawTextCommand txt = new DrawTextCommand();
				txt.Text = this.currentPage.ToString();
				txt.Format.Alignment = this.PageNumberAlignment;
				txt.Rectangle = new RectangleF(pagex, pageInfo.MarginBounds.Y + pageInfo.MarginBounds.Height, 50, 25);

				cmds.Add(txt);

			}
			return cmds;
		}

		/// <summary>
		/// Puts the counters and all three cells back to their first-page state.
		/// </summary>
		public void ResetStates()
		{
			pagePrinted = 0;
			currentPage = 1;
			
			this.Content.ResetStates();
			this.PageHeader.ResetStates();
			this.PageFooter.ResetStates();


		}

		/// <summary>
		/// Writes one Report row holding the settings, and links the three cells through the IDs
		/// their own SaveToDataSet calls return.
		/// </summary>
		public ReportData SaveToDataSet()
		{
			ReportData ds = new ReportData();
			ReportData.ReportRow row = ds.Report.NewReportRow();
			ds.Report.Rows.Add(row);

			row.Title = this.Title;			
			row.InsertPageNumber = this.InsertPageNumber;
			row.PageNumberAlignment = (int) this.PageNumberAlignment;

			row.HeaderCellID = PageHeader.SaveToDataSet(ds, 0);
			row.ContentCellID = Content.SaveToDataSet(ds, 0);
			row.FooterCellID = PageFooter.SaveToDataSet(ds, 0);

			row.PaperKind = (int) this.PreferredPaperKind;
			row.LeftMargin= this.PreferredPaperLeftMargin;
			row.RightMargin = this.PreferredPaperRightMargin;
			row.TopMargin = this.PreferredPaperTopMargin;
			row.BottomMargin = this.PreferredPaperBottomMargin;
			row.Landscape = this.PreferredLanscape;

			return ds;
		}



		#endregion
	}
}
