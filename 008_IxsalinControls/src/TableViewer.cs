/*
 * Shows a table in a templated data grid, with one read-only text column per table column, and
 * lists only rows flagged visible. Setting the Table property stores the table in the update
 * handler and subscribes to the table's search-complete event, which refills the rows. The grid
 * part exists only after the template is applied, so every rebuild first checks for it, and
 * OnApplyTemplate does the first build. Sorting is done through a custom row comparer, and the row
 * of the first selected cell is written back to the table.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class TableViewer : Control
	{
		public static readonly DependencyProperty TableProperty = DependencyProperty.RegisterAttached(A.d.ag(4424), typeof(ITable), typeof(TableViewer), new PropertyMetadata(new PropertyChangedCallback(OnTableChanged)));

		/// <summary>
		/// Holds the current table as its Source and is constructed with AssertTable as its
		/// callback.
		/// </summary>
		private UpdateHandler<ITable> updateHandler;
		private DataGrid dataGrid;
		/// <summary>
		/// The one collection given to the grid as ItemsSource; it is refilled in place rather than
		/// replaced.
		/// </summary>
		private ObservableCollection<ITableRow> rows;
		private VisibilityConverter visibilityConverter;
		private CellValueConverter cellConverter;
		
		static TableViewer()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(TableViewer),
				new FrameworkPropertyMetadata(typeof(TableViewer)));
		}

		public TableViewer()
		{
			this.updateHandler = new UpdateHandler<ITable>(AssertTable);
			this.rows = new ObservableCollection<ITableRow>();
		}

		public ITable Table
		{
			get { return (ITable)GetValue(TableProperty); }
			set { SetValue(TableProperty, value); }
		}

		private static void OnTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var hc = obj as TableViewer;
			if (hc != null)
			{
				hc.SetTable(hc.Table);
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// These are created before AssertTable runs, so the column bindings built there have
			// converters to use.
			this.visibilityConverter = new VisibilityConverter();
			this.cellConverter = new CellValueConverter();

			this.dataGrid = this.Template.FindName(A.d.ag(4407), this) as DataGrid;
			this.dataGrid.AutoGenerateColumns = false;
			this.dataGrid.SelectedCellsChanged += OnDataGridSelectedCellsChanged;
			this.dataGrid.Sorting += OnDataGridSorting;

			AssertTable();
		}

		private void OnDataGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			if (Table == null)
			{
				return;
			}

			if (e.AddedCells.Count == 0)
			{
				Table.SelectedRow = null;
				return;
			}

			Table.SelectedRow = e.AddedCells[0].Item as ITableRow;
		}

		private void OnDataGridSorting(object sender, DataGridSortingEventArgs e)
		{
			// Marking the event handled stops the grid's own sort. The direction toggles, so the
			// first click on a column sorts ascending and each later click flips it.
			e.Handled = true;
			var column = e.Column;
			column.SortDirection = (column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
			var sortMemberPath = column.SortMemberPath;
			// The sort member path was set to the column title, which the comparer turns into a
			// column ID; assigning CustomSort re-sorts the view.
			var dataGridListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
			dataGridListCollectionView.CustomSort = new TableRowComparer(
				Table,
				sortMemberPath,
				column.SortDirection.Value);
		}

		private void SetTable(ITable value)
		{
			var oldTable = updateHandler.Source;
			if (oldTable != null)
			{
				oldTable.SearchComplete -= OnTableSearchComplete;
			}

			updateHandler.Set(value);

			if (Table != null)
			{
				Table.SearchComplete += OnTableSearchComplete;
				AssertRows();
			}
		}

		private void OnTableUpdated(object sender, EventArgs e)
		{
			AssertTable();
		}

		private void AssertTable()
		{
			if (dataGrid == null)
			{
				return;
			}

			dataGrid.Columns.Clear();
			this.rows.Clear();

			dataGrid.ItemsSource = null;

			var table = this.updateHandler.Source;
			if (table == null)
			{
				return;
			}

			foreach (var c in table.Columns)
			{
				var dataGridTextColumn = new DataGridTextColumn();

				dataGridTextColumn.Header = Tools.RemoveCamelCase(c.Title);
				dataGridTextColumn.CanUserSort = true;
				dataGridTextColumn.SortMemberPath = c.Title;
				dataGridTextColumn.Width = 200;
				dataGridTextColumn.IsReadOnly = true;

				// Column visibility follows a property of the table column, one-way, through the
				// visibility converter.
				var b = new Binding();
				b.Source = c;
				b.Path = new PropertyPath(A.d.ag(2006));
				b.Converter = visibilityConverter;
				b.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(dataGridTextColumn, DataGridTextColumn.VisibilityProperty, b);

				// A binding with no path passes the whole row to the converter, which uses the
				// column ID as a cell index: ID 2 shows row.Cells[2].Value.
				var bb = new Binding();
				bb.Converter = cellConverter;
				bb.ConverterParameter = c.ID;

				dataGridTextColumn.Binding = bb;
				dataGrid.Columns.Add(dataGridTextColumn);
			}

			AssertRows();
		}

		private void OnTableSearchComplete(object sender, EventArgs e)
		{
			AssertRows();
		}

		private void AssertRows()
		{
			if (dataGrid == null)
			{
				return;
			}

			var table = this.updateHandler.Source;
			if (table == null)
			{
				return;
			}

			this.rows.Clear();

			// The grid is detached while the collection is refilled and attached again afterwards.
			dataGrid.ItemsSource = null;
			foreach (var row in table.Rows)
			{
				if (row.IsVisible)
				{
					this.rows.Add(row);
				}
			}

			dataGrid.ItemsSource = this.rows;
		}
	}

	class CellValueConverter : IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (value as ITableRow).Cells[(int)parameter].Value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
