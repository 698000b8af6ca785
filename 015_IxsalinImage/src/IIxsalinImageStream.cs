using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents a serialisable image.
    /// </summary>
    public interface IIxsalinImageStream : IIxsalinSerialiser
    {
        /// <summary>
        /// Gets the bytes of the image.
        /// </summary>
        byte[] Bytes { get; }
    }
}
