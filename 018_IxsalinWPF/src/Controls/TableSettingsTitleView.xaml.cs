/*
 * Code-behind for the XAML view that shows one column's title; TableSettingsViewer sets that
 * column as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for TableSettingsTitleView.xaml
    /// </summary>
    public partial class TableSettingsTitleView : UserControl
    {
        public TableSettingsTitleView()
        {
            InitializeComponent();
        }
    }
}
