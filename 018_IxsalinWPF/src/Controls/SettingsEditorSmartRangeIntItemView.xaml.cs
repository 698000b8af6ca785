using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorSmartRangeIntItemView : UserControl
    {
        public SettingsEditorSmartRangeIntItemView()
        {
            InitializeComponent();
        }
    }
}
