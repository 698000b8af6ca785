using System.ComponentModel;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interface for a Table Column.
    /// </summary>
    public interface ITableColumn : INotifyPropertyChanged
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
        /// Gets Title.
        /// </summary>
        /// <value>Title.</value>
        string Title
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
