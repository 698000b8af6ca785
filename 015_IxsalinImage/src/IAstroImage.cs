using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents a astro image src
    /// </summary>
    public interface IAstroImage
    {
        /// <summary>
        /// Gets the image
        /// </summary>
        IImage Image { get; }

        /// <summary>
        /// Gets the stars.
        /// </summary>
        IArray<IImageStar> Stars { get; }
    }
}
