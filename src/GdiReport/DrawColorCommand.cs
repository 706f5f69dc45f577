/*
 * Fills a rectangle with one color: on a GDI+ surface with a brush disposed after use, or on a PDF
 * page as a borderless filled rectangle when the color is opaque.
 */
using System.Drawing;
using Pelvafen.Pdf;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.GdiReport
{
	/// <summary>
	/// Summary description for DrawColorCommand.
	/// </summary>
	internal class DrawColorCommand : DrawCommand
	{
		public RectangleF Rectangle = new RectangleF(0, 0, 100, 100);
		public Color Color = Color.White;

		public DrawColorCommand()
		{
		}

		public override void Execute(Graphics g)
		{
			using (SolidBrush brush = new SolidBrush(Color))
				g.FillRectangle(brush, Rectangle);
		}

		public override void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
			// changing the background color is handled differently in PDF
			if(Color.A == 255)	// if opaque
			{
				pdfColor bkgd = new pdfColor(Color.R, Color.G, Color.B);
				// PDF y runs upward from the bottom, so each y is the page height minus the top or
				// bottom edge. The arguments are two opposite corners, not a width and a height.
				pg.drawRectangle(getVectorValue(Rectangle.X), 
					getVectorValue(rptPgInfo.PageSize.Height) - getVectorValue(Rectangle.Y), 
					getVectorValue(Rectangle.Width) + getVectorValue(Rectangle.X), 
					getVectorValue(rptPgInfo.PageSize.Height) - getVectorValue(Rectangle.Y) - getVectorValue(Rectangle.Height), 
					bkgd, bkgd, 0.0, predefinedLineStyle.None); 
				// Here the sums are formed before scaling, so getVectorValue floors each
				// coordinate once rather than each term.
				pg.drawRectangle(getVectorValue(Rectangle.X), 
					getVectorValue(rptPgInfo.PageSize.Height-Rectangle.Y), 
					getVectorValue(Rectangle.Width+Rectangle.X), 
					getVectorValue(rptPgInfo.PageSize.Height-Rectangle.Y-Rectangle.Height), 
					bkgd, bkgd, 0.0, predefinedLineStyle.None); 
			}
		}
	}
}
