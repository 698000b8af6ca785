using System;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interface for a Table.
    /// </summary>
    public interface ITable : IUpdatable
    {
        /// <summary>
        /// Gets Columns.
        /// </summary>
        /// <value>Columns.</value>
        IArray<ITableColumn> Columns
        {
            get;
        }

        /// <summary>
        /// Gets Rows.
        /// </summary>
        /// <value>Rows.</value>
        IArray<ITableRow> Rows
        {
            get;
        }

        /// <summary>
        /// Gets or sets the selected row.
        /// </summary>
        /// <value>The selected row.</value>
        ITableRow SelectedRow
        {
            get;
            set;
        }

        /// <summary>
        /// Occurs when selected row changed.
        /// </summary>
        event EventHandler SelectedRowChanged;

        /// <summary>
        /// Occurs when search complete.
        /// </summary>
        event EventHandler SearchComplete;
    }
}
