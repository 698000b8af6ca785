/*
 * Code-behind that only loads the XAML layout for the bool settings item.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
	public partial class SettingsEditorBoolItemView : UserControl
	{
		public SettingsEditorBoolItemView()
		{
			InitializeComponent();
		}
	}
}
