namespace Pelvafen.Drawings {
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// A slice of a pie chart.
    /// </summary>
    public class PieChartItem {

        public string Name = "";
        /// <summary>
        /// The slice's fraction of the whole pie: 0.25 is a quarter.
        /// </summary>
        public double Value;
        public Color Color = Color.Red;
        /// <summary>
        /// False unless the hatch-style constructor is used, so Style has no effect for items
        /// built otherwise.
        /// </summary>
        public bool UseHatchStyle;
        public HatchStyle Style = HatchStyle.BackwardDiagonal;
        /// <summary>
        /// Pixels the slice is pushed out from the centre.
        /// </summary>
        public int Offset;

        /// <summary>
        /// Default constructor for PieChartItem objects.
        /// </summary>
        public PieChartItem() {
            // Does nothing
        }

        /// <summary>
        /// Constructor for PieChartItem objects.
        /// </summary>
        public PieChartItem(string name, double value, Color color) {
            Name = name;
            Value = value;
            Color = color;
        }

        /// <summary>
        /// Constructor for PieChartItem objects using <code>HatchStyle</code>.
        /// </summary>
        public PieChartItem(string name, double value, Color color, HatchStyle style) {
            UseHatchStyle = true;
            Name = name;
            Value = value;
            Color = color;
            Style = style;
        }

        internal PieChartItem(PieChartData.PieChartItemRow dr) {
            LoadFromDataSet(dr);
        }

        private void LoadFromDataSet(PieChartData.PieChartItemRow dr) {
            Name = dr.Name;
            Value = dr.Value;
            Color = Color.FromArgb(dr.Color);
            UseHatchStyle = dr.UseHatchStyle;
            Style = (HatchStyle)(dr.Style);
            Offset = dr.Offset;
        }

        internal void SaveToDataRow(PieChartData.PieChartItemRow dr) {
            dr.Name = Name;
            dr.Value = Value;
            dr.Color = Color.ToArgb();
            dr.UseHatchStyle = UseHatchStyle;
            dr.Style = (int)Style;
            dr.Offset = Offset;
        }

    }

}
