namespace Ixsalin.Image
{
    public static class IImageFilterExtender
    {
        /// <summary>
        /// Used to detect if there is a pre-image
        /// </summary>
        /// <param name="imageFilter">The image filter</param>
        /// <returns>Returns true if a pre-image is detected</returns>
        public static bool HasPreImage(this IImageFilter imageFilter)
        {
            return imageFilter.PreFilter.Value != null;
        }

        /// <summary>
        /// Used to detect if there is a colour pre-image
        /// </summary>
        /// <param name="imageFilter">The image filter</param>
        /// <returns>Returns true if a colour pre-image is detected</returns>
        public static bool HasColourPreImage(this IImageFilter imageFilter)
        {
            // Both checks return false when there is no pre-image; the null test comes first so
            // Type is never read on null.
            return imageFilter.PreFilter.Value != null && imageFilter.PreFilter.Value.Type == ImageType.Colour;
        }
    }
}
