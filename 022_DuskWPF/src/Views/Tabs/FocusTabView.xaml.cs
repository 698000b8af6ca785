/*
 * Code-behind for the focus tab; it only loads its XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Tabs
{
    /// <summary>
    /// Interaction logic for FocusTabView.xaml
    /// </summary>
    public partial class FocusTabView : UserControl
    {
        public FocusTabView()
        {
            this.InitializeComponent();
        }
    }
}
