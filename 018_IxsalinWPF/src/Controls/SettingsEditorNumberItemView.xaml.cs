using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    public partial class SettingsEditorNumberItemView : UserControl
    {
        public SettingsEditorNumberItemView()
        {
            InitializeComponent();
        }
    }
}
