using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Helpers to crop images to a region.
    /// </summary>
    internal static class ImageCropper
    {
        /// <summary>
        /// Normalises a crop region of an image (a negative width or height counts back from x or y) and clips it
        /// to the image and its pixels, and gives the details of the cropped image.
        /// </summary>
        /// <returns>False when nothing of the region lies within the image.</returns>
        public static bool TryGetCrop(IImageDetails details, IPixelList pixels, ref int x, ref int y, ref int width, ref int height, out ImageDetails croppedDetails)
        {
            croppedDetails = null;

            if (width < 0)
            {
                x += width;
                width = -width;
            }
            if (height < 0)
            {
                y += height;
                height = -height;
            }

            int imageWidth = Math.Min(details.Width, pixels.Width);
            int imageHeight = Math.Min(details.Height, pixels.Height);

            int x2 = Math.Min(x + width, imageWidth);
            int y2 = Math.Min(y + height, imageHeight);
            x = Math.Max(x, 0);
            y = Math.Max(y, 0);
            width = x2 - x;
            height = y2 - y;

            if (width <= 0 || height <= 0)
            {
                return false;
            }

            croppedDetails = new ImageDetails(details);

            // the position of the image is on the sensor, in unbinned pixels
            croppedDetails.X = details.X + (x * Math.Max(details.XBin, 1));
            croppedDetails.Y = details.Y + (y * Math.Max(details.YBin, 1));
            croppedDetails.Width = width;
            croppedDetails.Height = height;
            return true;
        }

        /// <summary>
        /// Copies a region (lying within the pixels) into a new pixel list.
        /// </summary>
        public static unsafe PixelList CropPixels(IPixelList pixels, int x, int y, int width, int height)
        {
            var result = new PixelList(width, height);
            int sourceWidth = pixels.Width;

            using (var source = pixels.CreatePixelPointer())
            using (var destination = result.CreatePixelPointer())
            {
                ushort* s = source.Pointer + (y * sourceWidth) + x;
                ushort* d = destination.Pointer;
                for (int row = 0; row < height; row++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        d[i] = s[i];
                    }
                    s += sourceWidth;
                    d += width;
                }
            }
            return result;
        }
    }
}
