using System.Collections;
using System.Globalization;
using System.Text;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.Pdf
{
	/// <summary>
	/// One page of a pdfDocument. Coordinates are in points with the origin at the bottom-left
	/// corner and y growing upward.
	/// </summary>
	public class pdfPage
	{
		internal int Width;
		internal int Height;
		internal StringBuilder Content = new StringBuilder();
		internal ArrayList Images = new ArrayList();

		internal pdfPage(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public void drawLine(int x1, int y1, int x2, int y2, pdfColor color, int width)
		{
			Content.AppendFormat("q {0} RG {1} w {2} {3} m {4} {5} l S Q\n", color.ToPdf(), width, x1, y1, x2, y2);
		}

		/// <summary>
		/// Fills the rectangle between two opposite corners and, unless the style is None, strokes
		/// its outline.
		/// </summary>
		public void drawRectangle(int x1, int y1, int x2, int y2, pdfColor strokeColor, pdfColor fillColor, double width, predefinedLineStyle style)
		{
			Content.AppendFormat(CultureInfo.InvariantCulture, "q {0} rg {1} RG {2:0.###} w {3} {4} {5} {6} re {7} Q\n",
				fillColor.ToPdf(), strokeColor.ToPdf(), width, System.Math.Min(x1, x2), System.Math.Min(y1, y2),
				System.Math.Abs(x2 - x1), System.Math.Abs(y2 - y1), style == predefinedLineStyle.None ? "f" : "B");
		}

		/// <summary>
		/// Places the image with its bottom-left corner at x, y, one point per pixel.
		/// </summary>
		public void addImage(pdfImageReference image, int x, int y)
		{
			if (!Images.Contains(image))
				Images.Add(image);
			Content.AppendFormat("q {0} 0 0 {1} {2} {3} cm /{4} Do Q\n", image.Width, image.Height, x, y, image.PdfName);
		}

		/// <summary>
		/// Writes one line of text in Helvetica with its baseline starting at x, y.
		/// </summary>
		public void addText(string text, int x, int y, int fontSize, pdfColor color)
		{
			StringBuilder s = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '(' || c == ')' || c == '\\')
					s.Append('\\');
				// Helvetica is written with WinAnsiEncoding, one byte a character.
				s.Append(c < 256 ? c : '?');
			}
			Content.AppendFormat("BT /F1 {0} Tf {1} rg {2} {3} Td ({4}) Tj ET\n", fontSize, color.ToPdf(), x, y, s);
		}
	}
}
