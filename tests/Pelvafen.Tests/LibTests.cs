/*
 * Checks Lib's static helpers against fixed inputs: rounding to a step, parsing fonts from their
 * string form, colour conversions, bitmap byte round trips, and angle conversions.
 */
using System;
using System.Drawing;
using System.IO;
using Pelvafen;
using Xunit;

public class LibTests
{
    [Fact]
    public void RoundingAndFontParsing()
    {
        // Rounding 25 to a step of 10 gives 30 up and 20 down. Plain rounding also gives 20, so
        // the midpoint 2.5 steps goes down to 2. An unknown mode name gives 0.
        Assert.Equal(30, Lib.RoundToNearest(25, 10, "ceil"));
        Assert.Equal(20, Lib.RoundToNearest(25, 10, "floor"));
        Assert.Equal(20, Lib.RoundToNearest(25, 10, "round"));
        Assert.Equal(0, Lib.RoundToNearest(25, 10, "other"));

        // The input is Font.ToString's output, and the style argument adds bold. A bare family
        // name without the size parts gives null.
        Font font = Lib.ParseFont(new Font("Tahoma", 9.5f).ToString(), (int)FontStyle.Bold);
        Assert.Equal(9.5f, font.Size);
        Assert.True(font.Bold);
        Assert.Null(Lib.ParseFont("Arial", FontStyle.Regular));
    }

    [Fact]
    public void ColourHelpers()
    {
        Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), Lib.GetContrastColor(Color.FromArgb(120, 130, 140)).ToArgb());
        Assert.Equal(Color.FromArgb(200, 245, 0, 255).ToArgb(), Lib.GetContrastColor(Color.FromArgb(200, 10, 120, 0)).ToArgb());
        Assert.Equal(Color.FromArgb(255, 255, 35, 0).ToArgb(), Lib.GetContrastColor(Color.FromArgb(0, 250, 255), 10, 30, -10).ToArgb());
        Assert.Equal(Color.Black, Lib.GetGrayScaleContrastColor(Color.FromArgb(128, 128, 128)));
        Assert.Equal(Color.White, Lib.GetGrayScaleContrastColor(Color.FromArgb(255, 0, 0)));
        // The expected grey of 85 is the mean of 255, 0 and 0, and alpha 50 is kept.
        Assert.Equal(Color.FromArgb(50, 85, 85, 85), Lib.GetGrayScaleColor(Color.FromArgb(50, 255, 0, 0)));
        // Each channel becomes two upper-case hex digits with zero padding: 5 is 05, 200 is C8, 16
        // is 10.
        Assert.Equal("#05C810", Lib.GetHTMLColor(Color.FromArgb(5, 200, 16)));

        Bitmap bmp = new Bitmap(3, 2);
        bmp.SetPixel(2, 1, Color.Blue);
        // The bytes must load back as a bitmap of the same size, with the blue pixel exact.
        using (Bitmap back = new Bitmap(new MemoryStream(Lib.GetPictureBytes(bmp))))
        {
            Assert.Equal(new Size(3, 2), back.Size);
            Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(2, 1).ToArgb());
        }
    }

    [Fact]
    public void AnglesAndVectorDirection()
    {
        Assert.Equal(Math.PI, Lib.ToRadians(180), 10);
        Assert.Equal(90, Lib.ToDegrees(Math.PI / 2), 10);

        PointF from = new PointF(10, 10);
        // With y growing downward, angles run clockwise from straight up: up is 0, up-right 45,
        // down-right 135, down-left 225.
        Assert.Equal(0, Lib.GetVectorDegree(from, new PointF(10, 0)), 6);
        Assert.Equal(45, Lib.GetVectorDegree(from, new PointF(20, 0)), 6);
        Assert.Equal(135, Lib.GetVectorDegree(from, new PointF(20, 20)), 6);
        Assert.Equal(225, Lib.GetVectorDegree(from, new PointF(0, 20)), 6);
        // The target sits just off (0, 0), which shifts the angle slightly; that is why only two
        // decimals are compared.
        Assert.Equal(315, Lib.GetVectorDegree(from, new PointF(0, 0.0001f)), 2);
        // A start at the origin, or a vector of zero length, gives NaN.
        Assert.True(double.IsNaN(Lib.GetVectorDegree(PointF.Empty, from)));
        Assert.True(double.IsNaN(Lib.GetVectorDegree(from, from)));
    }
}
