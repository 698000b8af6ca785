using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorSmartRangeTimeSpanItemView : UserControl
    {
        public SettingsEditorSmartRangeTimeSpanItemView()
        {
            InitializeComponent();
        }
    }
}
