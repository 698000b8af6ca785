/*
 * Code-behind for the main camera tab; it only loads the XAML layout and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Tabs
{
    // Interaction logic for MainCameraTabView.xaml
    public partial class MainCameraTabView : UserControl
    {
        public MainCameraTabView()
        {
            this.InitializeComponent();
        }
    }
}
