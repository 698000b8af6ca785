/*
 * Code-behind for the image saver dialog view; the constructor only loads the layout defined in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for ImageSaverDialog.xaml
    /// </summary>
    public partial class ImageSaverDialog : UserControl
    {
        public ImageSaverDialog()
        {
            this.InitializeComponent();
        }
    }
}
