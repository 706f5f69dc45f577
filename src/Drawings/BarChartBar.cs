/*
 * Holds the display settings of one bar series: its name, its colour, an optional hatch pattern,
 * whether it stacks on the previous bar and whether its value is shown. The internal constructor
 * and SaveToDataRow copy these settings from and to a typed data row, storing the colour as a
 * packed ARGB int and the hatch style as an int.
 */
namespace Pelvafen.Drawings {
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// A bar series of a bar chart.
    /// </summary>
    public class BarChartBar {

        /// <summary>
        /// Set to true only by the HatchStyle constructor or by a loaded row; the other
        /// constructors leave it false while Style still holds its default.
        /// </summary>
        public bool UseHatchStyle;
        public bool StackOnPreviousBar;
        public string Name = "";
        public Color Color = Color.Red;
        public HatchStyle Style = HatchStyle.BackwardDiagonal;
        public bool ShowValueOnBar = true;

        /// <summary>
        /// Default constructor for BarChartBar objects.
        /// </summary>
        public BarChartBar() {
            // Does nothing
        }

        /// <summary>
        /// Constructor for BarChartBar objects.
        /// </summary>
        public BarChartBar(string name, Color color, bool stack, bool showval) {
            Name = name;
            Color = color;
            StackOnPreviousBar = stack;
            ShowValueOnBar = showval;
        }

        /// <summary>
        /// Constructor for BarChartBar objects using <code>HatchStyle</code>.
        /// </summary>
        public BarChartBar(string name, Color color, HatchStyle style, bool stack, bool showval) {
            UseHatchStyle = true;
            Name = name;
            Color = color;
            Style = style;
            StackOnPreviousBar = stack;
            ShowValueOnBar = showval;
        }

        internal BarChartBar(BarChartData.BarChartBarRow dr) {
            LoadFromDataSet(dr);
        }

        private void LoadFromDataSet(BarChartData.BarChartBarRow dr) {
            Name = dr.Name;
            // The colour comes back from its ARGB int, which matches ToArgb in SaveToDataRow, but
            // a named colour returns as an unnamed colour with the same ARGB value.
            Color = Color.FromArgb(dr.Color);
            // The stored int is cast straight back to HatchStyle, mirroring the int cast in
            // SaveToDataRow.
            Style = (HatchStyle)(dr.Style);
            UseHatchStyle = dr.UseHatchStyle;
            StackOnPreviousBar = dr.StackOnPreviousBar;
            ShowValueOnBar = dr.ShowValueOnBar;
        }

        /// <summary>
        /// Fills in a row supplied by the caller and does not add that row to any table.
        /// </summary>
        internal void SaveToDataRow(BarChartData.BarChartBarRow dr) {
            dr.Name = Name;
            dr.Color = Color.ToArgb();
            dr.Style = (int)Style;
            dr.UseHatchStyle = UseHatchStyle;
            dr.StackOnPreviousBar = StackOnPreviousBar;
            dr.ShowValueOnBar = ShowValueOnBar;
        }

    }

}
