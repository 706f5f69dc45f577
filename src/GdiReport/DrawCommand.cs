/*
 * Base class for report drawing steps. Subclasses override one Execute for GDI+ output and one for
 * PDF output; both are empty here.
 */
using System;
using System.Drawing;
using Pelvafen.Pdf;
using Pelvafen.Drawings;

namespace Pelvafen.GdiReport
{
	/// <summary>
	/// Summary description for DrawCommand.
	/// </summary>
	public class DrawCommand
	{
		public const float PdfScale = 0.72f;

		public bool Cancel = false;
		public bool Scale = true;

		public DrawCommand()
		{
		}

		virtual public void Execute(Graphics g)
		{
		}

		virtual public void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
		}

		/// <summary>
		/// With Scale set, a value is multiplied by 0.72 and floored, so 100 becomes 72; otherwise
		/// it is truncated.
		/// </summary>
		protected int getVectorValue(double val)
		{
			if(Scale)
			{
				return (int)Math.Floor(val * PdfScale); 
			}
			return (int) val;
		}
	}
}
