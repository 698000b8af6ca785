/*
 * Builds a table from a list of objects by reflection: every public property of T becomes a
 * column, and every item becomes a row whose cells hold the property values as strings. Columns
 * are made once in the constructor and all start visible. SetFrom replaces the rows, clears the
 * selection, then fires Updated. Through ITableUpdator, search code can raise Updated and
 * SearchComplete on the table.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A managed table of information.
    /// </summary>
    /// <typeparam name="T">The type of objects in the table.</typeparam>
    public class IxsalinTable<T> : BaseUpdatable, ITableUpdator
    {
        /// <summary>
        /// Initializes a new memory <see cref="IxsalinTable{T}"/>.
        /// </summary>
        public IxsalinTable(IArray<T> data = null)
        {
            columns = new SimpleArray<TableColumn>();
            iColumns = new PublicArray<ITableColumn, TableColumn>(columns);
            rows = new SimpleArray<TableRow<T>>();
            iRows = new PublicArray<ITableRow, TableRow<T>>(rows);

            // Rows receive this same array, so cell i of every row always belongs to column i,
            // whatever order GetProperties returns.
            this.properties = typeof (T).GetProperties();
            var propertyCount = this.properties.Length;
            for (var index = 0; index < propertyCount; ++index)
            {
                columns.Add(new TableColumn(index, this.properties[index].Name, true), true);
            }

            if (data != null)
            {
                SetFrom(data);
            }
        }

        /// <summary>
        /// Sets the table underlying data from the specified source.
        /// </summary>
        /// <param name="data"></param>
        public void SetFrom(IArray<T> data)
        {
            // The old selection goes with the old rows, and SelectedRowChanged fires even when
            // nothing was selected. data must not be null.
            rows.Clear();
            SetSelectedRow(null);
            var rowCount = data.Count;
            for (var index = 0; index < rowCount; ++index)
            {
                // Row IDs are positions in data, starting at 0.
                rows.Add(new TableRow<T>(index, this.properties, data[index]), true);
            }

            // Fires once after all rows are added, not once per row.
            base.FireUpdated();
        }

        /// <summary>
        /// Event fired when the selected row is changed.
        /// </summary>
        public event EventHandler SelectedRowChanged;

        /// <summary>
        /// Sets the selected row.
        /// </summary>
        private void SetSelectedRow(ITableRow row)
        {
            // There is no equality check, so assigning the same row still raises
            // SelectedRowChanged.
            selectedRow = row;

            Tools.FireHandler(SelectedRowChanged, this);
        }

        /// <summary>
        /// Event fired when a table search is complete.
        /// </summary>
        public event EventHandler SearchComplete;

        /// <summary>
        /// Explicit, so code holding only an ITableUpdator can raise the table's Updated event.
        /// </summary>
        void ITableUpdator.FireUpdated()
        {
            base.FireUpdated();
        }

        /// <summary>
        /// Fires the search complete event.
        /// </summary>
        public void FireSearchComplete()
        {
            Tools.FireHandler(SearchComplete, this);
        }

        private SimpleArray<TableColumn> columns;
        private PublicArray<ITableColumn, TableColumn> iColumns;

        private SimpleArray<TableRow<T>> rows;
        private PublicArray<ITableRow, TableRow<T>> iRows;

        private ITableRow selectedRow;

        private PropertyInfo[] properties;

        #region ITable

        public IArray<ITableColumn> Columns
        {
                        get { return iColumns; }
        }

        /// <summary>
        /// The rows of the table.
        /// </summary>
        public IArray<ITableRow> Rows
        {
            get { return iRows; }
        }

        /// <summary>
        /// The selected row.
        /// </summary>
        public ITableRow SelectedRow
        {
            get { return selectedRow; }
            set { SetSelectedRow(value); }
        }
        #endregion
    }
}
