/*
 * Code-behind for the broadcast manager dialog; it only loads the markup defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Infinity.View
{
    /// <summary>
    /// Interaction logic for BroadcastManagerDialog.xaml
    /// </summary>
    public partial class BroadcastManagerDialog : UserControl
    {
        public BroadcastManagerDialog()
        {
            InitializeComponent();
        }
    }
}
