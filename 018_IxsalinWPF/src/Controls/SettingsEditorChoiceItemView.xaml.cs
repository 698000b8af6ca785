/*
 * Code-behind that only loads the XAML layout for the choice settings item.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
	public partial class SettingsEditorChoiceItemView : UserControl
	{
		public SettingsEditorChoiceItemView()
		{
			InitializeComponent();
		}
	}
}
