/*
 * Code-behind for the image saver view; its constructor only calls InitializeComponent to load the
 * layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Core;
using Ixsalin.Image;
using Microsoft.Win32;
using Ixsalin.Image.Control;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for ImageSaver.xaml
    /// </summary>
    public partial class ImageSaver : UserControl
    {
        public ImageSaver()
        {
            this.InitializeComponent();
        }
    }
}
