/*
 * Code-behind for SequenceRowsViewRO; the constructor only loads its XAML, whose grid holds a
 * single element named Dummy.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Sequencer
{
    /// <summary>
    /// Interaction logic for SequencerowsViewRO.xaml
    /// </summary>
    public partial class SequenceRowsViewRO : UserControl
    {
        public SequenceRowsViewRO()
        {
            this.InitializeComponent();
        }
    }
}
