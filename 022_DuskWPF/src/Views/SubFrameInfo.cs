/*
 * Shows an image on a subframe canvas at the position and size given by its details, converting it
 * to a WriteableBitmap through a BitmapManager. It also draws a red outline 2 units thick over the
 * same bounds. Shutdown removes both elements from the canvas.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Dusk.WPF.Views
{
    internal class SubFrameInfo
    {
        private Canvas subFrameCanvas;
        private Rectangle rect;
        private Image wpfImage;
        private BitmapManager bitmapManager;

        public SubFrameInfo(IImage image, Canvas subFrameCanvas)
        {
            this.subFrameCanvas = subFrameCanvas;
            IImageDetails details = image.Details;
            bitmapManager = new BitmapManager(BitmapType.WritableBitmap, null, OSHelperImageWPF.App);
            wpfImage = new Image();
            wpfImage.Source = bitmapManager.Update(image).GetBitmapAs<WriteableBitmap>();
            wpfImage.Width = details.Width;
            wpfImage.Height = details.Height;
            Canvas.SetLeft(wpfImage, details.X);
            Canvas.SetTop(wpfImage, details.Y);
            subFrameCanvas.Children.Add(wpfImage);

            // The outline is added after the image, so it is drawn above it.
            rect = new Rectangle();

            rect.Stroke = new SolidColorBrush(Colors.Red);
            rect.StrokeThickness = 2;
            rect.Width = details.Width;
            rect.Height = details.Height;
            Canvas.SetLeft(rect, details.X);
            Canvas.SetTop(rect, details.Y);
            subFrameCanvas.Children.Add(rect);
        }

        public void Shutdown()
        {
            subFrameCanvas.Children.Remove(wpfImage);
            subFrameCanvas.Children.Remove(rect);
        }
    }
}
