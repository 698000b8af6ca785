/*
 * A non-generic IComparer, the form that ListCollectionView.CustomSort accepts. It orders table
 * rows by the text of one column, found by title, in the given direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Comparator for table rows.
    /// </summary>
    public class TableRowComparer : IComparer
    {
        private int columnID;
        private int directionMultiplier;

        /// <summary>
        /// Initializes a new <see cref="TableRowComparer"/>.
        /// </summary>
        public TableRowComparer(ITable table, string columnTitle, ListSortDirection direction)
        {
            columnID = table.GetColumnIDFromName(columnTitle);

            directionMultiplier = (direction == ListSortDirection.Ascending) ? 1 : -1;
        }

        /// <summary>
        /// Compare the object x to object y.
        /// </summary>
        public int Compare(object x, object y)
        {
            // With an unknown title, every pair compares equal.
            if (columnID < 0)
            {
                return 0;
            }

            var row = x as ITableRow;
            var row2 = y as ITableRow;
            // Anything that is not a row sorts before rows.
            if (row == null)
            {
                if (row2 == null)
                {
                    return 0;
                }
                return -1;
            }
            if (row2 == null)
            {
                return 1;
            }

            var cell1 = row.Cells[columnID].Value;
            var cell2 = row2.Cells[columnID].Value;

            // Empty cells go after filled ones in both directions, because the multiplier is
            // applied only to the final comparison; descending, "b" against "" still gives -1.
            if (string.IsNullOrEmpty(cell1))
            {
                if (string.IsNullOrEmpty(cell2))
                {
                    return 0;
                }
                return 1;
            }
            if (string.IsNullOrEmpty(cell2))
            {
                return -1;
            }
            // Case-insensitive, current-culture comparison; a descending sort flips the sign.
            return string.Compare(cell1, cell2, true)*directionMultiplier;
        }
    }
}
