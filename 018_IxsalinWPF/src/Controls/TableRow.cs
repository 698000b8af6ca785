/*
 * Turns one object into a row by reading each given property through reflection and storing its
 * text as a cell, so later sorting and searching work on strings only. The search toggles
 * IsVisible to filter rows, and FireChange runs only when it actually changes.
 */
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Represents a table row.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TableRow<T> : VMBase, ITableRow
    {
        /// <summary>
        /// Initializes a new <see cref="TableRow{T}"/>.
        /// </summary>
        public TableRow(int id, PropertyInfo[] properties, T item)
            : base(null)
        {
            ID = id;
            isVisible = true;
            cells = new SimpleArray<TableCell>();
            iCells = new PublicArray<ITableCell, TableCell>(this.cells);
            var propertyCount = properties.Length;
            for (var index = 0; index < propertyCount; ++index)
            {
                // A null property value becomes an empty cell, which TableRowComparer sorts last
                // and which the pattern "*" still matches.
                var text = string.Empty;
                // Called with no index arguments, so a public indexer on T would make this throw.
                var value = properties[index].GetValue(item, null);
                if (value != null)
                {
                    text = value.ToString();
                }
                // Each cell carries the row ID and the property's position as its column ID.
                cells.Add(new TableCell(id, index, text), true);
            }
        }

        /// <summary>
        /// Sets the row visibility.
        /// </summary>
        public void SetIsVisible(bool isVisible)
        {
            if (this.isVisible == isVisible)
            {
                return;
            }
            this.isVisible = isVisible;
            FireChange("IsVisible");
        }


        /// <summary>
        /// Accesses the ID of the row.
        /// </summary>
        public int ID { get; private set; }

        private SimpleArray<TableCell> cells;
        private PublicArray<ITableCell, TableCell> iCells;

        /// <summary>
        /// Accesses the cells associated to this row.
        /// </summary>
        public IArray<ITableCell> Cells
        {
            get { return iCells; }
        }

        private bool isVisible;

        /// <summary>
        /// Gets or sets a value indicating whether the row is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { SetIsVisible(value); }
        }
    }
}
