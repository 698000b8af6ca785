/*
 * Code-behind for the focuser settings view; all of its behaviour and layout come from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Interaction logic for DuskFocuserView.xaml
    /// </summary>
    public partial class DuskFocuserView : UserControl
        {
        public DuskFocuserView()
            {
            InitializeComponent();
            }
        }
    }
