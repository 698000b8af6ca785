using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// An image src for a IIxsalinBitmap.
    /// </summary>
    public interface IIxsalinBitmapEditor : IIxsalinBitmap
    {
        /// <summary>
        /// Updates the bitmap using the specified IImage.
        /// </summary>
        /// <param name="image">An IImage</param>
        void Update(IImage image);

        /// <summary>
        /// Updates the bitmap using the specified IIxsalinMemoryMappedFile,
        /// ImageType and IImageDetails.
        /// </summary>
        /// <param name="bytesFile">A file storing image bytes</param>
        /// <param name="type">The image type</param>
        /// <param name="imageDetails">The image details</param>
        void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails);
    }
}
