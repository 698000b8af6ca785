using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorSmartRangeDoubleItemView : UserControl
    {
        public SettingsEditorSmartRangeDoubleItemView()
        {
            InitializeComponent();
        }
    }
}
