/*
 * Hosts a pop-out image window. Its view model gets the shared application object and a
 * full-screen controller that holds this window's two mode-switching callbacks. The view model
 * then becomes the data context, so the window's bindings read from it.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Image;
using Infinity.Model;
using Ixsalin.Core;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;
using Infinity.VM;
using System.Runtime.ExceptionServices;

namespace Infinity
{
    /// <summary>
    /// Interaction logic for ImageContainerPopOut.xaml
    /// </summary>
    public partial class ImageContainerPopOut : Window
    {
        private ImageContainerPopOutVM vm;
        private FullScreenControl fullScreenControl;

        public ImageContainerPopOut(IInfinityApp infinityApp)
        {
            InitializeComponent();

            this.fullScreenControl = new FullScreenControl(
                this.MakeFullScreen,
                this.BackFromFullScreen);

            this.vm = new ImageContainerPopOutVM(
                infinityApp,
                this.fullScreenControl);
            this.DataContext = this.vm;
        }

        /// <summary>
        /// With the border removed before maximizing, the window fills the screen without a title
        /// bar or frame.
        /// </summary>
        private void MakeFullScreen()
        {
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        private void BackFromFullScreen()
        {
            this.WindowStyle = System.Windows.WindowStyle.ThreeDBorderWindow;
            this.WindowState = System.Windows.WindowState.Normal;
        }
    }
}
