/*
 * An immutable cell of a table, holding a row id, a column id and a string value that are all set
 * once in the constructor. ToString returns the value, so a cell shows as its text wherever it is
 * converted to a string.
 */
using System;

namespace Ixsalin.Controls
{   
    internal class TableCell : ITableCell
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableCell"/> class.
        /// </summary>
        /// <param name="rowID">The row ID.</param>
        /// <param name="columnID">The column ID.</param>
        /// <param name="value">The value.</param>
        public TableCell(int rowID, int columnID, String value) {
            RowID = rowID;
            ColumnID = columnID;
            Value = value;
        }

        #region override
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
        public override string ToString()
        {
            // Returns Value as stored, so a cell built with a null value gives null here.
            return Value;
        }
        #endregion

        #region properties
		/// <summary>
		/// Gets the row ID.
		/// </summary>
		/// <value>The row ID.</value>
        public int RowID
        {
            get;
            // The private setter means only the constructor assigns the row id; the same holds for
            // ColumnID and Value.
            private set;
        }
		/// <summary>
		/// Gets the column ID.
		/// </summary>
		/// <value>The column ID.</value>
        public int ColumnID
        {
            get;
            private set;
        }

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
        public String Value
        {
            get;
            private set;
        }
        #endregion
    }
}
