
namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interface for a Table Cell.
    /// </summary>
    public interface ITableCell
    {
        /// <summary>
        /// Gets RowID.
        /// </summary>
        /// <value>RowID.</value>
        int RowID
        {
            get;
        }

        /// <summary>
        /// Gets ColumnID.
        /// </summary>
        /// <value>ColumnID.</value>
        int ColumnID
        {
            get;
        }

        /// <summary>
        /// Gets Value.
        /// </summary>
        /// <value>Value.</value>
        string Value
        {
            get;
        }
    }
}
