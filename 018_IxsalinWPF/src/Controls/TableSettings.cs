/*
 * Saves and restores which columns of a table are visible. SetFrom records each column's ID, title
 * and visibility, and SetTo writes the visibility back onto a table's columns, matched by title.
 * The parameterless constructors and settable properties give a serializer what it needs to create
 * and fill instances.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Exposes a serializable class for saving the settings of a table.
    /// </summary>
    public interface ITableSettings
    {
        /// <summary>
        /// Gets the columns.
        /// </summary>
        IArray<TableColumnSettings> Columns { get; }

        /// <summary>
        /// Sets the settings from the specified source.
        /// </summary>
        void SetFrom(ITable table);

        /// <summary>
        /// Sets the settings to the specified source.
        /// </summary>
        void SetTo(ITable table);
    }

    /// <summary>
    /// Class used to store settings associated to a table.
    /// </summary>
    public class TableSettings : ITableSettings
    {
        /// <summary>
        /// Initialzes a new <see cref="TableSettings"/>.
        /// </summary>
        public TableSettings() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="TableSettings"/>.
        /// </summary>
        public TableSettings(ITable table)
        {
            Columns = new SimpleArray<TableColumnSettings>();
            // With no table, as from the parameterless constructor, the settings start empty.
            SetFrom(table);
        }

        /// <summary>
        /// Sets the settings from the specified source.
        /// </summary>
        public void SetFrom(ITable table)
        {
            // Cleared before the null check, so SetFrom(null) leaves no columns.
            Columns.Clear();
            if (table == null)
            {
                return;
            }
            foreach (var column in table.Columns)
            {
                Columns.Add(new TableColumnSettings(column), true);
            }
        }

        /// <summary>
        /// Sets the settings to the specified source.
        /// </summary>
        public void SetTo(ITable table)
        {
            // table must not be null. Saved columns whose title no longer exists are skipped, and
            // table columns with no saved entry keep their current visibility.
            foreach (var column in Columns)
            {
                // Matched by title, not ID, so saved settings still apply when the property order,
                // and hence the IDs, differ. The first column with that title wins.
                var col = table.Columns.FirstOrDefault(c => c.Title == column.Title);
                if (col == null)
                {
                    continue;
                }
                col.IsVisible = column.IsVisible;
            }
        }

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        public SimpleArray<TableColumnSettings> Columns { get; set; }

        /// <summary>
        /// The interface exposes the same list through IArray.
        /// </summary>
        IArray<TableColumnSettings> ITableSettings.Columns
        {
            get { return Columns; }
        }
    }

    /// <summary>
    /// Class used to store settings associated to a table column.
    /// </summary>
    public class TableColumnSettings
    {
        /// <summary>
        /// Initialzes a new <see cref="TableColumnSettings"/>.
        /// </summary>
        public TableColumnSettings()
        {
            // A default entry is hidden and has ID -1 until a serializer fills it.
            ID = -1;
            Title = string.Empty;
            IsVisible = false;
        }

        /// <summary>
        /// Initialzes a new <see cref="TableColumnSettings"/>.
        /// </summary>
        public TableColumnSettings(ITableColumn column)
        {
            ID = column.ID;
            Title = column.Title;
            IsVisible = column.IsVisible;
        }

        /// <summary>
        /// Gets or sets the ID of the associated <see cref="TableColumn"/>.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the title of the associated <see cref="TableColumn"/>.
        /// </summary>
        /// <returns></returns>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the column shall be visible.
        /// </summary>
        public bool IsVisible { get; set; }
    }
}
