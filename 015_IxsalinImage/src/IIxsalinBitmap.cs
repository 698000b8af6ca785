using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Interface for Ixsalin Bitmap Image classes.
    /// </summary>
    public interface IIxsalinBitmap
    {
        /// <summary>
        /// Gets the bitmap as an object of type T (where T is a class).
        /// </summary>
        /// <typeparam name="T">The class type</typeparam>
        /// <returns>An instance of type T, or null</returns>
        T GetBitmapAs<T>() where T: class;

        /// <summary>
        /// Gets the BitmapType.
        /// </summary>
        BitmapType Type { get; }

        /// <summary>
        /// Gets a value indicating if to use the memory-mapped file.
        /// Note that this might not be supported by all types of bitmap.
        /// </summary>
        ISetableSmartHandler<bool> UseMemoryMappedFile { get; }
    }
}
