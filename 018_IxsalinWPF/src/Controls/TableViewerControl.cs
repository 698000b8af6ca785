/*
 * Shows an ITable in a DataGrid taken from the control template. When the table changes or the
 * template is applied, AssertTable builds one read-only column per table column, and AssertRows
 * fills the shared rows collection with the visible rows only. Column visibility follows each
 * column's IsVisible, and cell text comes from CellValueConverter. Sorting and row selection are
 * passed back to the table, and a finished search refills the rows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
	public class TableViewer : Control
	{
		/// <summary>
		/// Registered with a change callback, so each new Table value reaches SetTable.
		/// </summary>
		public static readonly DependencyProperty TableProperty = DependencyProperty.RegisterAttached(
			"Table", typeof(ITable), typeof(TableViewer), new PropertyMetadata(OnTableChanged)
		);

		/// <summary>
		/// Its Source is the table that AssertTable and AssertRows read; AssertTable is handed to
		/// it at construction.
		/// </summary>
		private UpdateHandler<ITable> updateHandler;
		private DataGrid dataGrid;
		/// <summary>
		/// One collection is reused as the grid's items: it is cleared and refilled, never
		/// replaced.
		/// </summary>
		private ObservableCollection<ITableRow> rows;

		private VisibilityConverter visibilityConverter;
		private CellValueConverter cellConverter;

		public ITable Table
		{
			get{ return (ITable)GetValue(TableProperty); }
			set{ SetValue(TableProperty, value); }
		}

		private static void OnTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			TableViewer viewer = obj as TableViewer;
			if (viewer != null)
				viewer.SetTable(viewer.Table);
		}

		#region Constructors

		/// <summary>
		/// Points the default style key at this type so the theme style supplies the template
		/// holding the grid.
		/// </summary>
		static TableViewer()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TableViewer),
				new FrameworkPropertyMetadata(typeof(TableViewer)));
		}

		public TableViewer()
		{
			updateHandler = new UpdateHandler<ITable>(AssertTable);
			rows = new ObservableCollection<ITableRow>();
		}

		#endregion

		#region Controls

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			visibilityConverter = new VisibilityConverter();
			cellConverter = new CellValueConverter();

			// The template must contain an element named "DataGrid"; otherwise dataGrid is null
			// and the next line throws.
			dataGrid = Template.FindName("DataGrid", this) as DataGrid;
			dataGrid.SelectionUnit = DataGridSelectionUnit.CellOrRowHeader; //just used for selection of the row
			dataGrid.AutoGenerateColumns = false;
			dataGrid.RowHeaderWidth = 20;
			dataGrid.SelectedCellsChanged += OnDataGridSelectedCellsChanged;
			dataGrid.Sorting += OnDataGridSorting;

			// A Table set before the template existed found no grid and built nothing, so columns
			// and rows are built here.
			AssertTable();
		}

		// we are alerting the table that the row was selected.
		private void OnDataGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			if (Table == null)
				return;

			if (e.AddedCells.Count == 0)
			{
				Table.SelectedRow = null;
			}
			else
			{
				// Only the first added cell's row is passed on; a change that only removes cells
				// sends null.
				Table.SelectedRow = e.AddedCells[0].Item as ITableRow;
			}
		}

		// handles the sorting of the datagrid
		private void OnDataGridSorting(object sender, DataGridSortingEventArgs e)
		{
			// Marking the event handled stops the grid's built-in sort, so only the custom
			// comparer orders rows.
			e.Handled = true;
			// A never-sorted column has a null direction and gets Ascending; after that each click
			// flips it, e.g. Ascending becomes Descending.
			DataGridColumn column = e.Column;

			// does the sorting.
			column.SortDirection = (column.SortDirection == ListSortDirection.Ascending)
				? ListSortDirection.Descending
				: ListSortDirection.Ascending;

			string name = column.SortMemberPath;

			//sort the output
			ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
			// Sorting runs on the default view over the rows, keyed by the column's raw title and
			// the direction just set.
			view.CustomSort = new TableRowComparer(Table, name, column.SortDirection.Value);

		}

		#endregion

		private void SetTable(ITable value)
		{
			//unhook the old value, else we'll be pulling props from both controls.
			if (updateHandler.Source != null)
				updateHandler.Source.SearchComplete -= OnTableSearchComplete;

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
				return;

			// Columns and items are dropped first, so a null table leaves an empty grid.
			dataGrid.Columns.Clear();
			rows.Clear();

			dataGrid.ItemsSource = null;

			ITable table = updateHandler.Source;
			if (table == null)
				return;

			foreach (ITableColumn column in table.Columns)
			{
				DataGridTextColumn textColumn = new DataGridTextColumn();
				textColumn.Header = column.Title.RemoveCamelCase();
				textColumn.CanUserSort = true;
				textColumn.SortMemberPath = column.Title; //sort on title, not converted title!
				textColumn.Width = 200;
				textColumn.IsReadOnly = true;

				Binding visibilityBinding = new Binding();
				visibilityBinding.Source = column;
				visibilityBinding.Path = new PropertyPath("IsVisible");
				visibilityBinding.Converter = visibilityConverter;
				visibilityBinding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(textColumn, DataGridTextColumn.VisibilityProperty, visibilityBinding);

				Binding cellBinding = new Binding();
				cellBinding.Converter = cellConverter;
				// The cell binding has no path, so the converter receives the whole row and uses
				// this ID to pick the cell.
				cellBinding.ConverterParameter = column.ID; //id used as key.

				textColumn.Binding = cellBinding;
				dataGrid.Columns.Add(textColumn);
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
				return;

			ITable table = updateHandler.Source;
			if (table == null)
				return;

			rows.Clear();
			// Detaching the collection keeps the grid from reacting to each Clear and Add, and
			// reassigning it makes the grid reread the rows.
			dataGrid.ItemsSource = null;

			foreach (ITableRow row in table.Rows)
			{
				if (row.IsVisible)
					rows.Add(row);
			}

			dataGrid.ItemsSource = rows;
		}

	}

	/// <summary>
	/// Turns a row into the value of one cell. The parameter must be a boxed int index into Cells,
	/// and ConvertBack returns null.
	/// </summary>
	internal class CellValueConverter : IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value as ITableRow).Cells[(int)parameter].Value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
