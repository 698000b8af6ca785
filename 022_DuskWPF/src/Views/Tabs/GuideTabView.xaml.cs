/*
 * Code-behind for the guide tab; it only loads its XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Tabs
{
    /// <summary>
    /// Interaction logic for GuideTabView.xaml
    /// </summary>
    public partial class GuideTabView : UserControl
    {
        public GuideTabView()
        {
            this.InitializeComponent();
        }
    }
}
