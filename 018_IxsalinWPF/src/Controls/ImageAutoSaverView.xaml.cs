/*
 * Empty user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interaction logic for ImageAutoSaverView.xaml
    /// </summary>
    public partial class ImageAutoSaverView : UserControl
    {
        public ImageAutoSaverView()
        {
            InitializeComponent();
        }
    }
}
