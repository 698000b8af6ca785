using System.ComponentModel;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interface for a Table Row.
    /// </summary>
    public interface ITableRow : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets ID.
        /// </summary>
        /// <value>ID.</value>
        int ID
        {
            get;
        }

        /// <summary>
        /// Gets Cells.
        /// </summary>
        /// <value>Cells.</value>
        IArray<ITableCell> Cells
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        bool IsVisible
        {
            get;
            set;
        }
    }
}
