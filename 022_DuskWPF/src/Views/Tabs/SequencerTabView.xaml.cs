/*
 * Code-behind for the sequencer tab; it only loads its XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views.Tabs
{
    /// <summary>
    /// Interaction logic for SequencerTabView.xaml
    /// </summary>
    public partial class SequencerTabView : UserControl
    {
        public SequencerTabView()
        {
            this.InitializeComponent();
        }
    }
}
