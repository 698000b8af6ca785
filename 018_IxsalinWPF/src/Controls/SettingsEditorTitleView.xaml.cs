using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorTitleView : UserControl
    {
        public SettingsEditorTitleView()
        {
            InitializeComponent();
        }
    }
}
