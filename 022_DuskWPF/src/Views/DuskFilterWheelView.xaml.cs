/*
 * Code-behind for the filter wheel settings view; all behaviour and layout come from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Interaction logic for DuskFilterWheelView.xaml
    /// </summary>
    public partial class DuskFilterWheelView : UserControl
        {
        public DuskFilterWheelView()
            {
            InitializeComponent();
            }
        }
    }
