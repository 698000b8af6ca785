/*
 * Code-behind for an image settings view whose markup holds only an empty grid; the constructor
 * just loads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
	/// <summary>
	/// Interaction logic for ImageSettingsView.xaml
	/// </summary>
	public partial class ImageSettingsView : UserControl
	{
		public ImageSettingsView()
		{
			InitializeComponent();
		}
	}
}
