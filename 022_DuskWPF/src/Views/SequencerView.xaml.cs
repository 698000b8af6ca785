using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views {
    /// <summary>
    /// Interaction logic for SequencerView.xaml
    /// </summary>
    public partial class SequencerView : UserControl {
        public SequencerView() {
            InitializeComponent();
        }
    }
}
