/*
 * Holds a column's ID, title and visibility. IsVisible can change after construction, and
 * FireChange("IsVisible") runs only when the value really changes, so setting the same value
 * again, as TableSettings.SetTo may do, triggers nothing.
 */
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Represents a column in a table.
    /// </summary>
    internal class TableColumn : VMBase, ITableColumn
    {
        public TableColumn(int id, string title, bool isVisible) : base(null)
        {
            ID = id;
            Title = title;
            this.isVisible = isVisible;
        }

        public void SetIsVisible(bool isVisible)
        {
            if (this.isVisible == isVisible)
            {
                return;
            }
            this.isVisible = isVisible;
            FireChange("IsVisible");
        }

        public int ID { get; private set; }
        public string Title { get; private set; }
        
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set { SetIsVisible(value); }
        }
    }
}
