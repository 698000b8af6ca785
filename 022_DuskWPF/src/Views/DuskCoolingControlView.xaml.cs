/*
 * Code-behind for the cooling control view; its constructor just loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
	{
	/// <summary>
	/// Interaction logic for DuskCoolingControlView.xaml
	/// </summary>
	public partial class DuskCoolingControlView : UserControl
		{
		public DuskCoolingControlView()
			{
			InitializeComponent();
			}
		}
	}
