/*
 * Code-behind that only loads the XAML layout for the directory settings item.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
	public partial class SettingsEditorDirectoryItemView : UserControl
	{
		public SettingsEditorDirectoryItemView()
		{
			InitializeComponent();
		}
	}
}
