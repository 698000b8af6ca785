/*
 * Loads the XAML layout and exposes DisplayType, passing reads and writes through to the element
 * named RangeControl.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Core.Control;

namespace Ixsalin.WPF.Controls
{
	public partial class SettingsEditorRangeValueItemView : UserControl
	{
		public SettingsEditorRangeValueItemView()
		{
			InitializeComponent();
		}

		public RangeControlValueDisplayType DisplayType
		{
			get
			{
				return RangeControl.DisplayType;
			}
			set
			{
				RangeControl.DisplayType = value;
			}
		}
	}
}
