namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Static class used to extend the functionality of IMonoImage
    /// </summary>
    public static class IImageExtender
    {
        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>Int32.</returns>
        public static int Width(this IImage image)
        {
            return image.Details.Width;
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>Int32.</returns>
        public static int Height(this IImage image)
        {
            return image.Details.Height;
        }

        /// <summary>
        /// Gets the no of pixels.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>Int32.</returns>
        public static int NmrPixel(this IImage image)
        {
            return image.Details.NmrPixel();
        }

        /// <summary>
        /// If colour returns the green pixels if not the single image pixels.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static IPixelList GetMainPixelList(this IImage image)
        {
            switch (image.Type)
            {
                case ImageType.Mono:
                    var mono = image as IMonoImage;
                    if (mono != null)
                    {
                        return mono.Pixels;
                    }

                    break;

                case ImageType.Colour:
                    var col = image as IColourImage;
                    if (col != null)
                    {
                        return col.GreenPixels;
                    }

                    break;
            }

            return null;
        }

        /// <summary>Gets the sub stats.</summary>
        /// <param name="image">The image.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The sub stats.</returns>
        public static IStats GetMainSubStats(this IImage image, int x, int y, int width, int height)
        {
            return image.GetMainPixelList().GetSubStats(x, y, width, height);
        }

        /// <summary>Gets the central sub stats.</summary>
        /// <param name="image">The image.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The central sub stats.</returns>
        public static IStats GetMainCentralSubStats(this IImage image, int width, int height)
        {
            return image.GetMainPixelList().GetCentralSubStats(width, height);
        }

        /// <summary>
        /// Gets the main max im radial stats.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="gap">The gap.</param>
        /// <param name="annulus">The annulus.</param>
        /// <returns>IMaxImRadialStats</returns>
        public static IMaxImRadialStats GetMainMaxImRadialStats(this IImage image, int x, int y, double radius, double gap, double annulus)
        {
            return image.GetMainPixelList().GetMaxImRadialStats(x, y, radius, gap, annulus);
        }

        /// <summary>Gets the main max im radial stats.</summary>
        /// <param name="image">The image.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="gap">The gap.</param>
        /// <param name="annulus">The annulus.</param>
        /// <returns>The main max im radial stats.</returns>
        public static IMaxImRadialStats GetMainCentralMaxImRadialStats(this IImage image, double radius, double gap, double annulus)
        {
            return image.GetMainPixelList().GetCentralMaxImRadialStats(radius, gap, annulus);
        }

        /// <summary>
        /// Performs the sub action.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="action">The action.</param>
        public static void PerformSubAction(this IImage image, int x, int y, int width, int height, System.Action<ushort> action)
        {
            image.GetMainPixelList().PerformSubAction(x, y, width, height, action);
        }

        /// <summary>
        /// Performs the central sub action.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="action">The action.</param>
        public static void PerformCentralSubAction(this IImage image, int width, int height, System.Action<ushort> action)
        {
            image.GetMainPixelList().PerformCentralSubAction(width, height, action);
        }

        /// <summary>
        /// Adds the constant.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="toAdd">To add.</param>
        public static bool AddConstant(this IImage image, ushort toAdd)
        {
            switch (image.Type)
            {
                case ImageType.Mono:
                    return image.GetMainPixelList().AddConstant(toAdd);

                case ImageType.Colour:
                    var col = image as IColourImage;
                    if (col == null)
                    {
                        return false;
                    }
                    var result = true;
                    if (!col.RedPixels.AddConstant(toAdd))
                    {
                        result = false;
                    }
                    if (!col.GreenPixels.AddConstant(toAdd))
                    {
                        result = false;
                    }
                    if (!col.BluePixels.AddConstant(toAdd))
                    {
                        result = false;
                    }
                    return result;
            }

            return false;
        }

        /// <summary>
        /// Subtracts the specified active image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="toSubtract">To subtract.</param>
        /// <param name="offset">The offset.</param>
        public static bool Subtract(this IImage image, IImage toSubtract, ushort offset = 0)
        {
            if (image.Type != toSubtract.Type)
            {
                return false;
            }

            switch (image.Type)
            {
                case ImageType.Mono:
                    return image.GetMainPixelList().Subtract(toSubtract.GetMainPixelList(), offset);

                case ImageType.Colour:
                    var col = image as IColourImage;
                    var col2 = toSubtract as IColourImage;
                    if (col == null || col2 == null)
                    {
                        return false;
                    }
                    var result = true;
                    if (!col.RedPixels.Subtract(col2.RedPixels, offset))
                    {
                        result = false;
                    }
                    if (!col.GreenPixels.Subtract(col2.GreenPixels, offset))
                    {
                        result = false;
                    }
                    if (!col.BluePixels.Subtract(col2.BluePixels, offset))
                    {
                        result = false;
                    }
                    return result;
            }

            return false;
        }

        /// <summary>
        /// Areses the same size and colour.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="toCompare">To compare.</param>
        /// <returns>Boolean.</returns>
        public static bool AreSameSizeAndColour(this IImage image, IImage toCompare)
        {
            if (Width(image) != Width(toCompare))
            {
                return false;
            }
            if (Height(image) != Height(toCompare))
            {
                return false;
            }
            if (image.Type != toCompare.Type)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves the FITS.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="path">The path.</param>
        public static void SaveFITS(this IImage image, string path)
        {
            image.Save(path, (IIxsalinMemoryMappedFile)null, ImageSaveType.FIT, false);
        }
    }
}
