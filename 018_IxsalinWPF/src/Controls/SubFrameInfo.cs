/*
 * Shows one sub-frame image on a canvas at the image's own X and Y and size, with a 2-pixel red
 * outline of the same bounds. The bitmap is built once at construction through a BitmapManager as
 * a WriteableBitmap. Shutdown removes both elements from the canvas.
 */
using System.Collections.Generic;
using Ixsalin.Image;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixsalin.WPF.Controls
{
	internal class SubFrameInfo
	{
		private Canvas subFrameCanvas;

		private Rectangle rect;
		private System.Windows.Controls.Image wpfImage;

		private BitmapManager bitmapManager;

		public SubFrameInfo(IImage image, Canvas subFrameCanvas)
		{
			this.subFrameCanvas = subFrameCanvas;

			IImageDetails details = image.Details;

			bitmapManager = new BitmapManager(BitmapType.WritableBitmap, null, OSHelperImageWPF.App);

			this.wpfImage = new System.Windows.Controls.Image();

			this.wpfImage.Source = bitmapManager.Update(image).GetBitmapAs<WriteableBitmap>();
			this.wpfImage.Width = details.Width;
			this.wpfImage.Height = details.Height;

			Canvas.SetLeft(wpfImage, details.X);
			Canvas.SetTop(wpfImage, details.Y);
			

			subFrameCanvas.Children.Add(wpfImage);

			this.rect = new Rectangle();
			this.rect.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Red);
			this.rect.StrokeThickness = 2;
			this.rect.Width = details.Width;
			this.rect.Height = details.Height;

			Canvas.SetLeft(rect, details.X);
			Canvas.SetTop(rect, details.Y);

			// Added after the image, so with equal ZIndex the outline draws on top of it.
			subFrameCanvas.Children.Add(rect);
		}

		public void Shutdown()
		{
			subFrameCanvas.Children.Remove(this.wpfImage);
			subFrameCanvas.Children.Remove(this.rect);
		}
	}
}
