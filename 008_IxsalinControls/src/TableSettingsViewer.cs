/*
 * Lists a table's columns as rows of a grid. Each row has a checkbox bound to a property of the
 * column and a title view whose data context is the column, so toggling a box edits the column
 * itself. The grid is rebuilt from scratch each time AssertTable runs, and nothing happens until
 * the template supplies the grid part.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class TableSettingsViewer : Control
	{
		public static readonly DependencyProperty TableProperty = DependencyProperty.RegisterAttached(A.d.ag(4424), typeof(ITable), typeof(TableSettingsViewer), new PropertyMetadata(new PropertyChangedCallback(OnTableChanged)));

		private UpdateHandler<ITable> updateHandler;
		private Grid grid;
		
		static TableSettingsViewer()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(TableSettingsViewer),
				new FrameworkPropertyMetadata(typeof(TableSettingsViewer)));
		}

		public TableSettingsViewer()
		{
			this.updateHandler = new UpdateHandler<ITable>(AssertTable);
		}

		public ITable Table
		{
			get { return (ITable)GetValue(TableProperty); }
			set { SetValue(TableProperty, value); }
		}

		private static void OnTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var ut = obj as TableSettingsViewer;
			if (ut != null)
			{
				ut.SetTable(ut.Table);
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.grid = this.Template.FindName(A.d.ag(1913), this) as Grid;

			AssertTable();
		}

		private void SetTable(ITable value)
		{
			this.updateHandler.Source = value;
		}

		private void AssertTable()
		{
			if (grid == null)
			{
				return;
			}

			// Clearing the children and row definitions first keeps a rebuild from stacking a
			// second set of rows.
			grid.Children.Clear();
			grid.RowDefinitions.Clear();

			var table = this.updateHandler.Source;
			if (table == null)
			{
				return;
			}

			int row = 0;
			for (int i = 0, count = table.Columns.Count; i < count; i++)
			{
				var c = table.Columns[i];

				var rowDef = new RowDefinition();
				rowDef.Height = GridLength.Auto;
				grid.RowDefinitions.Add(rowDef);

				var cb = new CheckBox();
				// The checkbox sits in grid column 0 and the title in grid column 2. The row
				// counter tracks the loop index, giving one Auto-height row per table column.
				Grid.SetColumn(cb, 0);
				Grid.SetRow(cb, row);
				grid.Children.Add(cb);

				var bCheckedBinding = new Binding();
				bCheckedBinding.Source = c;
				bCheckedBinding.Path = new PropertyPath(A.d.ag(2006));
				cb.SetBinding(CheckBox.IsCheckedProperty, bCheckedBinding);

				var title = new TableSettingsTitleView();
				title.DataContext = c;

				Grid.SetColumn(title, 2);
				Grid.SetRow(title, row);
				grid.Children.Add(title);



				// Every row except the first gets a 5-unit top margin to space out the list.
				if (i > 0)
				{
					title.Margin = new Thickness(0, 5, 0, 0);
					cb.Margin = new Thickness(0, 5, 0, 0);
				}

				row++;
			}
		}
	}
}
