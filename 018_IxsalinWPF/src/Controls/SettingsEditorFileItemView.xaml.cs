/*
 * Code-behind that only loads the XAML layout for the file settings item.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
	public partial class SettingsEditorFileItemView : UserControl
	{
		public SettingsEditorFileItemView()
		{
			InitializeComponent();
		}
	}
}
