using System;
using System.Collections;
using System.Drawing;
using Pelvafen.Pdf;

namespace Pelvafen.GdiReport
{
	internal class DrawTextCommand : DrawCommand
	{
		public string Text = "";
		public Font Font = new Font("Tahoma", 8);
		public Color Color = Color.Black;
		public StringFormat Format = new StringFormat();
		public RectangleF Rectangle = new RectangleF(0, 0, 100, 100);

		public DrawTextCommand()
		{
		}

		public override void Execute(Graphics g)
		{
			g.DrawString(this.Text, this.Font, new SolidBrush(this.Color), this.Rectangle, this.Format);
		}

		/// <summary>
		/// Writes the text line by line, broken where the Graphics measures a line wider than the
		/// rectangle and at every line feed.
		/// </summary>
		public override void Execute(pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
			pdfColor pdfClr = new pdfColor(this.Color.R, this.Color.G, this.Color.B);
			float lineHeight = this.Font.GetHeight(gph);
			float ascent = lineHeight * this.Font.FontFamily.GetCellAscent(this.Font.Style) / this.Font.FontFamily.GetLineSpacing(this.Font.Style);

			ArrayList lines = new ArrayList();
			foreach (string para in this.Text.Replace("\r", "").Split('\n'))
			{
				string line = "";
				foreach (string word in para.Split(' '))
				{
					string next = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && gph.MeasureString(next, this.Font).Width > this.Rectangle.Width)
					{
						lines.Add(line);
						next = word;
					}
					line = next;
				}
				lines.Add(line);
			}

			float y = this.Rectangle.Y + ascent;
			foreach (string line in lines)
			{
				float x = this.Rectangle.X;
				float free = this.Rectangle.Width - gph.MeasureString(line, this.Font).Width;
				if (this.Format.Alignment == StringAlignment.Center)
					x += free / 2;
				else if (this.Format.Alignment == StringAlignment.Far)
					x += free;

				// The PDF origin is at the bottom, so the baseline is flipped against the page height.
				pg.addText(line, getVectorValue(x), getVectorValue(rptPgInfo.PageSize.Height - y), (int)Math.Round(this.Font.SizeInPoints), pdfClr);
				y += lineHeight;
			}
		}
	}
}
