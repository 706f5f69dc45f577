/*
 * Holds an ordered collection of report rows and lays them out over one or more pages.
 * GetDrawCommands passes the rectangle that is left from each row to the next and stops at the
 * first row that asks for another page. The Printed flag keeps a finished table from drawing
 * again. ResetStates, SaveStates and LoadStates clear, capture and restore that flag along with
 * each row's own state. The dataset constructor and SaveToDataSet read and write the rows, linking
 * them to the table through its ID.
 */
namespace Pelvafen.GdiReport {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections;

    /// <summary>
    /// A table of report rows.
    /// </summary>
    public class ReportTable {

        /// <summary>
        /// Becomes true once every row has drawn without asking for another page; while it is true,
        /// GetDrawCommands returns no commands.
        /// </summary>
        private bool Printed;

        public ReportRowCollection Rows {
            get { return rows; }
        }
        private ReportRowCollection rows = new ReportRowCollection();

        /// <summary>
        /// Default constructor for ReportTable objects.
        /// </summary>
        public ReportTable() {
            // Does nothing
        }

        /// <summary>
        /// Constructor for ReportTable objects.
        /// </summary>
        internal ReportTable(ReportData ds, int id) {
            // Builds a filter from the table-ID column name and the id, such as that name followed
            // by "=5" for id 5, so only rows belonging to this table are selected.
            ReportData.RowRow[] rowRows = (ReportData.RowRow[])ds.Row.Select(
                ds.Row.TableIDColumn.ColumnName + "=" + id
            );
            Rows.Clear();
            for (int i=0; i<rowRows.Length; i++) {
                Rows.Add(new ReportRow(ds, rowRows[i].ID));
            }
        }

        /// <summary>
        /// Gets a list of drawing commands and the next rectangle available.
        /// </summary>
        internal ArrayList GetDrawCommands(Graphics g, 
            ReportPageInfo pageInfo, RectangleF rect, int displaydpi, 
            out RectangleF nextRect, out bool hasMorePages) {
            ArrayList returnArray = new ArrayList();
            RectangleF thisRect;

            // With no rows, or once Printed is set, the caller gets back its own rectangle and an
            // empty list.
            nextRect = rect;
            hasMorePages = false;
            if (!Printed) {
                foreach (ReportRow row in Rows) {
                    returnArray.AddRange(row.GetDrawCommands(g, pageInfo, 
                        nextRect, displaydpi, out thisRect, out hasMorePages));
                    // Each row is given the space that remains after the previous row.
                    nextRect = thisRect;
                    // Returning here leaves Printed false, so the next page call goes through the
                    // rows again.
                    if (hasMorePages) return returnArray;
                }
                // Reached only after the loop has finished, where hasMorePages is false, so the
                // table is marked as printed.
                Printed = !hasMorePages;
            }
            return returnArray;
        }

        internal void ResetStates() {
            Printed = false;
            foreach (ReportRow row in Rows) {
                row.ResetStates();
            }
        }

        internal ReportTableStates SaveStates() {
            ReportTableStates newStates = new ReportTableStates();
            newStates.Printed = Printed;
            foreach (ReportRow row in Rows) {
                newStates.RowStates.Add(row.SaveStates());
            }
            return newStates;
        }

        internal void LoadStates(ReportTableStates s) {
            Printed = s.Printed;
            // Rows past the end of the saved list keep their current state, and any extra saved
            // entries are ignored.
            for (int i=0; i<Rows.Count; i++) {
                if (i < s.RowStates.Count)  {
                    Rows[i].LoadStates((ReportRowStates)s.RowStates[i]);
                }
            }
        }

        /// <summary>
        /// Saves this ReportTable to the specified dataset, 
        /// and returns the primary key of the newly created row.
        /// </summary>
        internal int SaveToDataSet(ReportData ds) {
            ReportData._TableRow thisRow = ds._Table.New_TableRow();
            // The new row is added before its ID is read, and that ID is passed to each child row
            // to link it to this table.
            ds._Table.Rows.Add(thisRow);
            foreach (ReportRow row in Rows) {
                row.SaveToDataSet(ds, thisRow.ID);
            }
            return thisRow.ID;
        }

    }

    internal class ReportTableStates {
        internal bool Printed;
        internal ArrayList RowStates = new ArrayList();
    }

}
