/*
 * Captures each table column's ID, title and visibility as a list of settings and applies the
 * saved visibility back to a table. Capturing clears the list first, so repeated calls never pile
 * up entries, and a null table leaves the list empty. When applying, saved titles with no matching
 * column are skipped.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class TableSettings : ITableSettings
	{
		public TableSettings()
			: this(null)
		{
		}

		public TableSettings(ITable table)
		{
			Columns = new SimpleArray<TableColumnSettings>();
			SetFrom(table);
		}


		#region ITableSettings Members

		public void SetFrom(ITable table)
		{
			Columns.Clear();
			if (table == null)
			{
				return;
			}

			foreach (var c in table.Columns)
			{
				var cs = Columns.Add(new TableColumnSettings(c), true);
			}
		}

		public void SetTo(ITable table)
		{
			foreach (var column in Columns)
			{
				// Matching is by title, not ID; if two columns share a title, only the first one
				// gets the saved setting.
				var c = table.Columns.FirstOrDefault(_c => (_c.Title == column.Title));
				if (c != null)
				{
					c.IsVisible = column.IsVisible;
				}
			}
		}

		public SimpleArray<TableColumnSettings> Columns { get; set; }

		IArray<TableColumnSettings> ITableSettings.Columns
		{
			get { return Columns; }
		}

		#endregion
	}

	public class TableColumnSettings
	{
		public TableColumnSettings()
		{
			this.ID = -1;
			this.Title = string.Empty;
			this.IsVisible = false;
		}

		public TableColumnSettings(ITableColumn column)
		{
			this.ID = column.ID;
			this.Title = column.Title;
			this.IsVisible = column.IsVisible;
		}

		public int ID { get; set; }

		public string Title { get; set; }

		public bool IsVisible { get; set; }
	}
}
