/*
 * Code-behind for the auto-focuser settings view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
	{
	/// <summary>
	/// Interaction logic for DuskAutoFocuserView.xaml
	/// </summary>
	public partial class DuskAutoFocuserView : UserControl
		{
		public DuskAutoFocuserView()
			{
			InitializeComponent();
			}
		}
	}
