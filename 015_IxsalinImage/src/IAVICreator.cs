using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents a src that creates AVI files.
    /// </summary>
    public interface IAVICreator
    {
        /// <summary>
        /// Gets a value indicating if the avi creator
        /// is available and setup.
        /// </summary>
        ISmartHandler<bool> IsAvailable { get; }

        /// <summary>
        /// Opens the avi file for writing.
        /// </summary>
        /// <param name="fileName">The filename of the avi file</param>
        /// <param name="width">The width of each image</param>
        /// <param name="height">The height of each image</param>
        /// <param name="fps">The number of frames per second</param>
        void Open(string fileName, int width, int height, uint fps);

        /// <summary>
        /// Saves/closes the avi.
        /// </summary>
        /// <param name="fileName">The filename</param>
        /// <param name="fps">The frames per second</param>
        void SaveAVI(string fileName, uint fps);

        /// <summary>
        /// Writes image data to the avi.
        /// </summary>
        /// <param name="img">An array of bytes</param>
        void WriteFrame(byte[] img);

        /// <summary>
        /// Closes the avi and disposes of resources before finishing.
        /// </summary>
        void Close();
    }
}
