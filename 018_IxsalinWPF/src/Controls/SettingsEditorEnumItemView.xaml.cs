using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorEnumItemView : UserControl
    {
        public SettingsEditorEnumItemView()
        {
            InitializeComponent();
        }
    }
}
