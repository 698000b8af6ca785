/*
 * Lists a table's columns as rows of a grid, each with a checkbox bound to the column's IsVisible
 * and a TableSettingsTitleView bound to the column. The Table property is handed to an
 * UpdateHandler created with AssertTable, and AssertTable rebuilds the grid from scratch.
 * OnApplyTemplate also calls it, because the grid exists only once the template supplies MainGrid.
 * CheckBox.IsChecked binds two-way by default, so ticking a box sets the column's visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// A tiny list used to display the table columns and to toggle their visibility.
    /// </summary>
    public class TableSettingsViewer : Control
    {
        public ITable Table
        {
            get { return (ITable)GetValue(TableProperty); }
            set { SetValue(TableProperty, value); }
        }

        /// <summary>
        /// Attached registration, but OnTableChanged acts only on a TableSettingsViewer.
        /// </summary>
        public static readonly DependencyProperty TableProperty =
            DependencyProperty.RegisterAttached("Table", typeof(ITable), typeof(TableSettingsViewer), new PropertyMetadata(OnTableChanged));

        private static void OnTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tableViewer = obj as TableSettingsViewer;
            if (tableViewer == null)
            {
                return;
            }
            tableViewer.SetTable(tableViewer.Table);
        }

        static TableSettingsViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TableSettingsViewer), new FrameworkPropertyMetadata(typeof(TableSettingsViewer)));
        }

        /// <summary>
        /// Initializes a new <see cref="TableSettingsViewer"/>.
        /// </summary>
        public TableSettingsViewer()
        {            
            updateHandler = new UpdateHandler<ITable>(AssertTable);
        }

        private Grid grid;
        private UpdateHandler<ITable> updateHandler;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            grid = Template.FindName("MainGrid", this) as Grid;

            AssertTable();
        }

        private void SetTable(ITable value)
        {
            updateHandler.Source = value;
        }

        private void AssertTable()
        {
            // Before the template is applied there is nowhere to draw; OnApplyTemplate calls this
            // method again.
            if (grid == null)
            {
                return;
            }
            // Cleared first so a rebuild does not stack on old rows; a null table leaves the grid
            // empty.
            grid.Children.Clear();
            grid.RowDefinitions.Clear();

            var table = updateHandler.Source;
            if (table == null)
            {
                return;
            }
            var index = 0;
            var columnCount = table.Columns.Count;
            for (var i = 0; i < columnCount; ++i)
            {
                var column = table.Columns[i];

                var rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                grid.RowDefinitions.Add(rowDefinition);
                
                var checkBox = new CheckBox();
                // The checkbox goes in grid column 0 and the title in column 2; the grid's column
                // definitions come from the template.
                checkBox.SetValue(Grid.ColumnProperty, 0);
                checkBox.SetValue(Grid.RowProperty, index);
                grid.Children.Add(checkBox);

                var binding = new Binding();
                binding.Source = column;
                binding.Path = new PropertyPath("IsVisible");
                checkBox.SetBinding(CheckBox.IsCheckedProperty, binding);

                var tableTileView = new TableSettingsTitleView();
                tableTileView.DataContext = column;
                tableTileView.SetValue(Grid.ColumnProperty, 2);
                tableTileView.SetValue(Grid.RowProperty, index);
                grid.Children.Add(tableTileView);

                // Every row except the first gets 5 units of top spacing.
                if ((i > 0))
                {
                    tableTileView.Margin = new Thickness(0, 5, 0, 0);
                    checkBox.Margin = new Thickness(0, 5, 0, 0);
                }

                ++index;
            }
        }
    }
}
