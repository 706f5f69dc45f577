/*
 * Drawing a chart into a bitmap of its own size lets the tests read what was drawn. The other
 * helpers count or bound the pixels of one exact colour, treat a pixel as dark, and compare two
 * bitmaps pixel by pixel.
 */
using System;
using System.Drawing;
using Pelvafen.Drawings;

// Draws charts into bitmaps and reads back what they show.
static class Pixels
{
    /// <summary>
    /// The caller owns and must dispose the returned bitmap. The chart is drawn at the origin.
    /// </summary>
    public static Bitmap Draw(IVectorImage chart)
    {
        Bitmap bmp = new Bitmap(chart.Width, chart.Height);
        using (Graphics g = Graphics.FromImage(bmp))
            chart.DrawToGraphics(g, 0, 0);
        return bmp;
    }

    /// <summary>
    /// Only exact ARGB matches count, so antialiased edge pixels are left out.
    /// </summary>
    public static int Count(Bitmap bmp, Color color)
    {
        int n = 0;
        for (int y = 0; y < bmp.Height; y++)
            for (int x = 0; x < bmp.Width; x++)
                if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
                    n++;
        return n;
    }

    // The smallest rectangle holding every pixel of the colour.
    public static Rectangle Bounds(Bitmap bmp, Color color)
    {
        int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
        for (int y = 0; y < bmp.Height; y++)
            for (int x = 0; x < bmp.Width; x++)
                if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
                {
                    left = Math.Min(left, x); right = Math.Max(right, x);
                    top = Math.Min(top, y); bottom = Math.Max(bottom, y);
                }
        // With no matching pixel this gives a rectangle from int.MaxValue to 0, with negative
        // width and height, which the callers' range checks reject.
        return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
    }

    public static bool Dark(Color c)
    {
        // Fully transparent pixels, like the unpainted parts of a new bitmap, never count as dark.
        return c.A > 0 && c.R < 128 && c.G < 128 && c.B < 128;
    }

    /// <summary>
    /// Sizes are compared first; after that, the first differing pixel returns false.
    /// </summary>
    public static bool Same(Bitmap a, Bitmap b)
    {
        if (a.Size != b.Size)
            return false;
        for (int y = 0; y < a.Height; y++)
            for (int x = 0; x < a.Width; x++)
                if (a.GetPixel(x, y) != b.GetPixel(x, y))
                    return false;
        return true;
    }
}
