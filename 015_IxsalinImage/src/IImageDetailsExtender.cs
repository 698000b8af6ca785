namespace Ixsalin.Image
{
    /// <summary>
    /// Static class to extend functionality of <see cref="IImageDetails"/>
    /// </summary>
    public static class IImageDetailsExtender
    {
        /// <summary>
        /// Gets the number pixel.
        /// </summary>
        /// <param name="details">The details.</param>
        /// <returns>Int32.</returns>
        public static int NmrPixel(this IImageDetails details)
        {
            return details.Width * details.Height;
        }

        /// <summary>
        /// Determines whether this instance is the same as the specified two.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="two">The two.</param>
        /// <returns>Boolean.</returns>
        public static bool IsTheSameAs(this IImageDetails one, IImageDetails two)
        {
            if (one.X != two.X)
            {
                return false;
            }

            if (one.Y != two.Y)
            {
                return false;
            }

            if (one.Width != two.Width)
            {
                return false;
            }

            if (one.Height != two.Height)
            {
                return false;
            }

            if (one.XBin != two.XBin)
            {
                return false;
            }

            if (one.YBin != two.YBin)
            {
                return false;
            }

            if (one.XPixelMicrons != two.XPixelMicrons)
            {
                return false;
            }

            if (one.YPixelMicrons != two.YPixelMicrons)
            {
                return false;
            }

            if (one.ExposureTime != two.ExposureTime)
            {
                return false;
            }

            return true;
        }
    }
}
