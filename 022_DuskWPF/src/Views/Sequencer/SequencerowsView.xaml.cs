/*
 * Code-behind for SequenceRowsView; the constructor only loads its XAML, whose grid holds a single
 * element named Dummy.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Sequencer
{
    /// <summary>
    /// Interaction logic for SequencerowsView.xaml
    /// </summary>
    public partial class SequenceRowsView : UserControl
    {
        public SequenceRowsView()
        {
            this.InitializeComponent();
        }
    }
}
