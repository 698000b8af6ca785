/*
 * Code-behind for a XAML-defined user control; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SubframeView.xaml
    /// </summary>
    public partial class SubframeView : UserControl
    {
        public SubframeView()
        {
            InitializeComponent();
        }
    }
}
