/*
 * Holds one line series of a chart: its name, colour, width, tension, display flags and a list of
 * points. It copies itself to and from rows of a LineChartData typed DataSet. Loading reads the
 * item row and its child point rows. Saving writes the item row's fields and appends one point row
 * per point, linked to that item row.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Pelvafen.Drawings
{
public class LineChartItem
{
	public string Name = "";
	public Color  Color = Color.Red;
	public float  LineWidth = 1;
	/// <summary>
	/// Holds boxed System.Drawing.Point values, since SaveToDataRow casts every element to Point.
	/// </summary>
	public ArrayList Points = new ArrayList();	// collection of Points
	public float Tension;
	public bool ShowValueOnChart;
	public bool ShowPointOnChart = true;

	public LineChartItem()
	{
	}

	internal LineChartItem(LineChartData.LineChartItemRow dr)
	{
		LoadFromDataSet(dr);
	}

	public LineChartItem(string name, Color color, float w)
	{
		Name = name;
		Color = color;
		LineWidth = w;
	}

	public LineChartItem(string name, Color color, float w, float tension)
	{
		Name = name;
		Color = color;
		LineWidth = w;
		Tension = tension;
	}

	public LineChartItem(string name, Color color, float w, float tension, bool showval, bool showpoint)
	{
		Name = name;
		Color = color;
		LineWidth = w;
		Tension = tension;
		ShowValueOnChart = showval;
		ShowPointOnChart = showpoint;
	}

	void LoadFromDataSet(LineChartData.LineChartItemRow dr)
	{
		Name = dr.Name;
		// Colour is kept as one ARGB integer, the inverse of the ToArgb call in SaveToDataRow.
		Color = Color.FromArgb(dr.Color);
		LineWidth = dr.LineWidth;
		Tension = dr.Tension;
		ShowValueOnChart = dr.ShowValueOnChart;
		ShowPointOnChart = dr.ShowPointOnChart;

		LineChartData.LineChartItemPointRow[] drp = dr.GetLineChartItemPointRows();

		Points.Clear();
		for (int i = 0; i < drp.Length; i++)
		{
			Points.Add(new Point(drp[i].X, drp[i].Y));
		}
	}

	internal void SaveToDataRow(LineChartData.LineChartItemRow dr)
	{
		dr.Name = Name;
		dr.Color = Color.ToArgb();
		dr.LineWidth = LineWidth;
		dr.Tension = Tension;
		dr.ShowValueOnChart = ShowValueOnChart;
		dr.ShowPointOnChart = ShowPointOnChart;

		foreach (Point p in Points)
		{
			// The point table is reached through the item row's DataSet, so dr must already belong
			// to a LineChartData table.
			LineChartData ds = (LineChartData)dr.Table.DataSet;
			LineChartData.LineChartItemPointRow drp = ds.LineChartItemPoint.NewLineChartItemPointRow();

			ds.LineChartItemPoint.Rows.Add(drp);
			drp.LineChartItemRow = dr;
			drp.X = p.X;
			drp.Y = p.Y;
		}
	}
}

}
