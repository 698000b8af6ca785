using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorDORVILIAEnumItemView : UserControl
    {
        public SettingsEditorDORVILIAEnumItemView()
        {
            InitializeComponent();
        }
    }
}
