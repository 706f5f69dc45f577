using System.Globalization;

namespace Pelvafen.Pdf
{
	/// <summary>
	/// An RGB colour of a PDF page, each channel from 0 to 255.
	/// </summary>
	public class pdfColor
	{
		public int R;
		public int G;
		public int B;

		public pdfColor(int r, int g, int b)
		{
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// The three channels as PDF writes them, from 0 to 1: "1 0.5 0".
		/// </summary>
		internal string ToPdf()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###}", R / 255.0, G / 255.0, B / 255.0);
		}
	}
}

namespace Pelvafen.Pdf.Enumerators
{
	/// <summary>
	/// How a rectangle's outline is drawn; None fills it with no outline.
	/// </summary>
	public enum predefinedLineStyle
	{
		None
	}
}
