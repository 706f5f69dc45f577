/*
 * Static helpers with no shared state. They cover rounding to a multiple, parsing fonts from text,
 * deriving contrast, gray and random colours, hex colour strings, image bytes, and angle maths.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;


namespace Pelvafen
{
public class Lib
{
	internal const bool Demo = true;

	private Lib()
	{
	}

	/// <summary>
	/// Divides, rounds the quotient per Mode, then multiplies back. For 23 and 10, "ceil" gives 30
	/// and "floor" gives 20. "round" uses banker's rounding, so 25 gives 20. Any other Mode returns
	/// 0.
	/// </summary>
	public static int RoundToNearest(int Num, int Nearest, string Mode)
	{
		double res = Num/(double)Nearest;
		int p = 0;
		if (Mode == "ceil")
			p = (int) System.Math.Ceiling(res);
		else if (Mode == "round")
			p = (int) System.Math.Round(res);
		else if (Mode == "floor")
			p = (int) System.Math.Floor(res);

		return p * Nearest;
	}

	/// <summary>
	/// Takes the text between the fixed labels Name=, Size=, Units=, GdiCharSet= and
	/// GdiVerticalFont=, and drops the last character. Units must be a numeric GraphicsUnit. Any
	/// missing label or unparsable part returns null.
	/// </summary>
	public static Font ParseFont(string fontstr, FontStyle style)
	{
		try
		{
			string n = fontstr.Substring(fontstr.IndexOf("Name=")+5, fontstr.IndexOf(", Size=")-fontstr.IndexOf("Name=")-5);
			string s = fontstr.Substring(fontstr.IndexOf("Size=")+5, fontstr.IndexOf(", Units=")-fontstr.IndexOf("Size=")-5);
			string u = fontstr.Substring(fontstr.IndexOf("Units=")+6, fontstr.IndexOf(", GdiCharSet=")-fontstr.IndexOf("Units=")-6);
			string c = fontstr.Substring(fontstr.IndexOf("GdiCharSet=")+11, fontstr.IndexOf(", GdiVerticalFont=")-fontstr.IndexOf("GdiCharSet=")-11);
			string v = fontstr.Substring(fontstr.IndexOf("GdiVerticalFont=")+16, fontstr.Length-fontstr.IndexOf("GdiVerticalFont=")-16-1);

			return new Font(n, float.Parse(s), style, (GraphicsUnit)int.Parse(u), byte.Parse(c), bool.Parse(v));
		}
		catch
		{
			return null;
		}
	}

	public static Font ParseFont(string fontstr, int style)
	{
		return ParseFont(fontstr, (FontStyle) style);
	}

	public static Color GetContrastColor(Color color)
	{
		return GetContrastColor(color, 0, 0, 0);
	}

	/// <summary>
	/// Starts from the inverse, so (200,30,30) becomes (55,225,225). Mid-gray colours, with every
	/// channel in 91..164, become black. Any channel within 20 of its own inverse drops to 0.
	/// Offsets are then added and clamped to 0..255, and alpha is kept.
	/// </summary>
	public static Color GetContrastColor(Color color, int Roffset, int Goffset, int Boffset)
	{
		int r = color.R;
		int g = color.G;
		int b = color.B;

		int a = color.A;
		int cr = 255 - r;
		int cg = 255 - g;
		int cb = 255 - b;

		if (r > 90 && r < 165 && g > 90 && g < 165 && b > 90 && b < 165)
		{
			cr = 0;
			cg = 0;
			cb = 0;
		}

		if (System.Math.Abs(cr - r) < 20)
			cr = 0;

		if (System.Math.Abs(cg - g) < 20)
			cg = 0;

		if (System.Math.Abs(cb - b) < 20)
			cb = 0;

		cr = System.Math.Min(255, System.Math.Max(cr + Roffset, 0));
		cg = System.Math.Min(255, System.Math.Max(cg + Goffset, 0));
		cb = System.Math.Min(255, System.Math.Max(cb + Boffset, 0));

		return (Color.FromArgb(a, cr, cg, cb));
	}

	public static Color GetGrayScaleContrastColor(Color color)
	{	
		int r = color.R;
		int g = color.G;
		int b = color.B;

		// Uses the plain channel average: (200,100,60) averages 120, so the result is white.
		int gray = (r + g + b) / 3;

		if (gray >= 128)
			return(Color.Black);
		else
			return(Color.White);
	}

	public static Color GetGrayScaleColor(Color color)
	{	
		int r = color.R;
		int g = color.G;
		int b = color.B;

		int a = color.A;
		int gray = (r + g + b) / 3;

		return(Color.FromArgb(a, gray, gray, gray));
	}

	public static Color GetRandomColor(Random r)
	{
		int red		= r.Next(0, 255);
		int green	= r.Next(0, 255);
		int blue	= r.Next(0, 255);

		return(Color.FromArgb(red, green, blue));
	}

	public static Color GetRandomColor()
	{
		return(GetRandomColor(new Random()));
	}

	public static string GetHTMLColor(Color color)
	{
		string R, G, B;

		R = color.R.ToString("X");
		G = color.G.ToString("X");
		B = color.B.ToString("X");

		// Each channel is padded to two hex digits, so (10,255,0) gives "#0AFF00".
		if (R.Length == 1)
			R = "0" + R;

		if (G.Length == 1)
			G = "0" + G;

		if (B.Length == 1)
			B = "0" + B;

		return("#" + R + G + B);
	}

	public static byte[] GetPictureBytes(System.Drawing.Image img)
	{
		string name = System.IO.Path.GetTempFileName();
		img.Save(name);

		FileStream fs = File.OpenRead(name);
		Byte[] Bytes = new Byte[fs.Length];
		for(int i=0; i < Bytes.Length; i++)
			Bytes[i] = (Byte) fs.ReadByte();

		fs.Close();
		File.Delete(name);

		return Bytes;
	}

	public static double ToRadians(double degrees)
	{
		return(degrees*(System.Math.PI/180));
	}

	public static double ToDegrees(double radians)
	{
		return(radians*(180/System.Math.PI));
	}

	/// <summary>
	/// Gives the direction from spt to ept clockwise from straight up, with Y growing downward. Up
	/// is 0, right 90, down 180 and left 270, and (0,0) to (5,-5) gives 45. NaN results when either
	/// point is (0,0), which PointF.IsEmpty reports as empty, or when both points are equal.
	/// </summary>
	public static double GetVectorDegree(PointF spt, PointF ept)
	{
		double deg = double.NaN;

		if (!spt.IsEmpty && !ept.IsEmpty)
		{
			double x = System.Math.Abs(ept.X - spt.X);
			double y = System.Math.Abs(ept.Y - spt.Y);
			double d = System.Math.Sqrt(System.Math.Pow(x, 2) + System.Math.Pow(y, 2));

			if ((spt.X == ept.X && spt.Y >= ept.Y) || (spt.X < ept.X && spt.Y > ept.Y))
				deg = ToDegrees(System.Math.Asin(x/d));
			else if ((spt.Y == ept.Y && spt.X <= ept.X) || (spt.X < ept.X && spt.Y < ept.Y)) 
				deg = 90 + ToDegrees(System.Math.Asin(y/d));
			else if ((spt.X == ept.X && spt.Y <= ept.Y) || (spt.X > ept.X && spt.Y < ept.Y)) 
				deg = 180 + ToDegrees(System.Math.Asin(x/d));
			else if ((spt.Y == ept.Y && spt.X >= ept.X) || (spt.X > ept.X && spt.Y > ept.Y)) 
				deg = 270 + ToDegrees(System.Math.Asin(y/d));
		}

		return deg;
	}
}
}
