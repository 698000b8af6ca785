/*
 * Code-behind for the image viewer settings view; the constructor only loads the layout and
 * bindings declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for ImageViewerSettingsView.xaml
    /// </summary>
    public partial class ImageViewerSettingsView : UserControl
    {
        public ImageViewerSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
