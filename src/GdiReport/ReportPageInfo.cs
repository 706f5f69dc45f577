/*
 * Carries the page size, margin bounds, paper colour and the height still free for layout. Without
 * an explicit height, the margin bounds' height is used.
 */
using System.Drawing.Printing;
using System.Drawing;

namespace Pelvafen.GdiReport
{
public class ReportPageInfo
{
	public SizeF PageSize = new SizeF();
	public RectangleF MarginBounds = new RectangleF();
	public Color PaperColor = Color.White;
	public float MaxAvailableHeight;

	public ReportPageInfo(SizeF page, RectangleF margin, float maxH)
	{
    PageSize = page;
		MarginBounds = margin;
		MaxAvailableHeight = maxH;
	}

	public ReportPageInfo(SizeF page, RectangleF margin)
	{
		PageSize = page;
		MarginBounds = margin;
		MaxAvailableHeight = margin.Height;
	}
}
}
