using System.Drawing;
using Pelvafen;
using Pelvafen.Pdf;

namespace Pelvafen.GdiReport
{
	internal class DrawImageCommand : DrawCommand
	{
		public Image Image;
		public RectangleF DestRectangle = new RectangleF(0, 0, 100, 100);
		public RectangleF SrcRectangle = new RectangleF(0, 0, 100, 100);

		public DrawImageCommand()
		{
		}

		public override void Execute(Graphics g)
		{
			g.DrawImage(Image,DestRectangle,SrcRectangle,GraphicsUnit.Pixel);
		}


		public override void Execute(pdfPage pg,ReportPageInfo rptPgInfo,pdfDocument pdfDoc,Graphics gph)
		{
			// The source region is copied into its own bitmap, one pixel per point of the
			// destination, so only that part is embedded in the PDF.
			Bitmap sub = new Bitmap(getVectorValue(DestRectangle.Width),getVectorValue(DestRectangle.Height));
			Graphics subGraph = System.Drawing.Graphics.FromImage(sub);
			subGraph.DrawImage(Image,new Rectangle(0,0,sub.Width,sub.Height),SrcRectangle,GraphicsUnit.Pixel);
			subGraph.Dispose();
			// The temp name is kept as the image key while the pixels go to a separate ".bmp"
			// file; both files are deleted after the image is added.
			string tmpfile = System.IO.Path.GetTempFileName();
			sub.Save(tmpfile+".bmp");
			sub.Dispose();
			pdfDoc.addImageReference(tmpfile+".bmp",tmpfile);
			// The PDF y axis runs upward, so the bottom edge of the destination is flipped against
			// the page height.
			pg.addImage(pdfDoc.getImageReference(tmpfile),getVectorValue(DestRectangle.X),getVectorValue(rptPgInfo.PageSize.Height - (DestRectangle.Y + DestRectangle.Height)));
			System.IO.File.Delete(tmpfile+".bmp");
			System.IO.File.Delete(tmpfile);
		}
	}
}
