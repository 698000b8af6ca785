using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorTextItemView : UserControl
    {
        public SettingsEditorTextItemView()
        {
            InitializeComponent();
        }
    }
}
