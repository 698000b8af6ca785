/*
 * Immutable cell holding its row ID, column position and text. ToString returns the text, so
 * anything that displays the cell directly shows its value. When built by TableRow the text is
 * never null, only empty for null properties.
 */
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Represents a table cell.
    /// </summary>
    internal class TableCell : ITableCell
    {
        public TableCell(int rowID, int columnID, string value)
        {
            RowID = rowID;
            ColumnID = columnID;
            Value = value;
        }

        /// <summary>
        /// Get the value of the cell.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Value;
        }


        /// <summary>
        /// Access this cell row ID.
        /// </summary>
        public int RowID { get; private set; }

        /// <summary>
        /// Access this cell column ID.
        /// </summary>
        public int ColumnID { get; private set; }

        /// <summary>
        /// Access the value of this cell.
        /// </summary>
        public string Value { get; private set; }
    }
}
