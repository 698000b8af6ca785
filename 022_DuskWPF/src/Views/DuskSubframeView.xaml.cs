/*
 * Code-behind for the subframe settings view; all of its behaviour and layout come from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Interaction logic for DuskSubframeView.xaml
    /// </summary>
    public partial class DuskSubframeView : UserControl
        {
        public DuskSubframeView()
            {
            InitializeComponent();
            }
        }
    }
