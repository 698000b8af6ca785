/*
 * WPF user control code-behind that only loads its XAML-defined content and adds no logic.
 */
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SettingsEditorSmartRangeUIntItemView.xaml
    /// </summary>
    public partial class SettingsEditorSmartRangeUIntItemView : UserControl
    {
        public SettingsEditorSmartRangeUIntItemView()
        {
            // Without this call the markup is never loaded and the control shows nothing.
            InitializeComponent();
        }
    }
}
