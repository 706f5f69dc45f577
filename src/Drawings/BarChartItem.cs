namespace Pelvafen.Drawings {
    using System.Collections;

    /// <summary>
    /// An item of a bar chart with one value per bar.
    /// </summary>
    public class BarChartItem {

        public string Name = "";
        public Hashtable Values = new Hashtable();

        /// <summary>
        /// Default constructor for a BarChartItem object.
        /// </summary>
        public BarChartItem() {
            // Does nothing
        }

        /// <summary>
        /// Constructor taking a name for a BarChartItem object.
        /// </summary>
        public BarChartItem(string name) {
            Name = name;
        }

        internal BarChartItem(BarChartData.BarChartItemRow dr, ArrayList bars) {
            LoadFromDataSet(dr, bars);
        }

        private void LoadFromDataSet(BarChartData.BarChartItemRow dr, ArrayList bars) {
            Name = dr.Name;
            BarChartData.BarChartItemValueRow[] values = dr.GetBarChartItemValueRows();
            Values.Clear();
            int i=0;
            // Values are matched to bars by position, so the value rows must be in the same order
            // as the bars list and at least as many, or indexing throws.
            foreach (BarChartBar bar in bars) {
                Values.Add(bar, values[i].Value);
                i++;
            }
        }

        internal void SaveToDataRow(BarChartData.BarChartItemRow dr, ArrayList bars) {
            dr.Name = Name;
            // One value row is written per bar, in bar order, matching the positional read in
            // LoadFromDataSet.
            foreach (BarChartBar bar in bars) {
                BarChartData ds = (BarChartData)dr.Table.DataSet;
                BarChartData.BarChartItemValueRow valueRow = ds.BarChartItemValue.NewBarChartItemValueRow();
                ds.BarChartItemValue.Rows.Add(valueRow);
                valueRow.BarChartItemRow = dr;
                // Throws if a bar has no entry in Values or its value is not a boxed int.
                valueRow.Value = (int)Values[bar];
            }
        }
    }

}
