/*
 * Shows an image as a sub-frame on a canvas. A WPF Image with the frame's bitmap is placed at the
 * frame's X and Y with its width and height, and a red 2-unit outline rectangle of the same bounds
 * is added. Shutdown removes both elements from the canvas again.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    partial class SubFrameInfo
    {
        private Canvas subFrameCanvas;
        private Rectangle rect;
        private Image wpfImage;
        public SubFrameInfo(IxsalinImage image, Canvas subFrameCanvas)
        {
            this.subFrameCanvas = subFrameCanvas;
            IxsalinImageSubFrame info = image.Info;
            bitmapManager = new BitmapManager(BitmapCacheMode.WpfMemoryMappedNoReg);
            wpfImage = new Image();
            // The bitmap comes from a BitmapManager created with the WpfMemoryMappedNoReg cache
            // mode.
            wpfImage.Source = bitmapManager.GetBitmap(image).Bitmap;
            wpfImage.Width = info.Width;
            wpfImage.Height = info.Height;
            Canvas.SetLeft(wpfImage, info.X);
            Canvas.SetTop(wpfImage, info.Y);
            int i = subFrameCanvas.Children.Add(wpfImage);

            rect = new Rectangle();
            rect.Stroke = new SolidColorBrush(Colors.Red);
            rect.StrokeThickness = 2;
            rect.Width = info.Width;
            rect.Height = info.Height;
            Canvas.SetLeft(rect, info.X);
            Canvas.SetTop(rect, info.Y);
            // The rectangle is added after the image, so with equal z-order the canvas draws the
            // outline on top of it.
            int j = subFrameCanvas.Children.Add(rect);
            
        }

        public void Shutdown()
        {
            subFrameCanvas.Children.Remove(wpfImage);
            subFrameCanvas.Children.Remove(rect);
        }
    }
}
