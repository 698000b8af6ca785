/*
 * Code-behind for the image auto-saver settings view; all of its behaviour and layout come from
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Interaction logic for DuskImageAutoSaverView.xaml
    /// </summary>
    public partial class DuskImageAutoSaverView : UserControl
        {
        public DuskImageAutoSaverView()
            {
            InitializeComponent();
            }
        }
    }
