/*
 * Code-behind for the exposure settings view; its constructor just loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
	{
	/// <summary>
	/// Interaction logic for DuskExposureSettings.xaml
	/// </summary>
	public partial class DuskExposureSettings : UserControl
		{
		public DuskExposureSettings()
			{
			InitializeComponent();
			}
		}
	}
