/*
 * Holds one straight line (its end points, color and width) and draws it either on GDI+ graphics
 * or on a PDF page.
 */
using System.Drawing;
using Pelvafen.Pdf;

namespace Pelvafen.GdiReport
{
	internal class DrawLineCommand:DrawCommand
	{
		public PointF Point1 = new PointF();
		public PointF Point2 = new PointF();
		public Color Color = Color.Black;
		public float Width;

		public DrawLineCommand()
		{
		}

		public override void Execute(Graphics g)
		{
			using (SolidBrush brush = new SolidBrush(this.Color))
			using (Pen pen = new Pen(brush, this.Width))
				g.DrawLine(pen, this.Point1, this.Point2);
		}

		public override void Execute(pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{			
			pdfColor pdfClr = new pdfColor(this.Color.R, this.Color.G, this.Color.B);
			
			// PDF y runs up from the page bottom, so each Y is flipped against the page height: a
			// point at Y 100 on a page 842 high goes to 742.
			pg.drawLine(getVectorValue(this.Point1.X), getVectorValue(rptPgInfo.PageSize.Height - this.Point1.Y), 
						getVectorValue(this.Point2.X), getVectorValue(rptPgInfo.PageSize.Height - this.Point2.Y), pdfClr, getVectorValue(this.Width));

		}

	}
}
