using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// An Helper to get Pixel Pointers
    /// </summary>
    public static class PointerHelper
    {
        #region Pointers
        /// <summary>
        /// Gets the Pointer from the specified Values.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IDoublePointer GetDoublePointer(double[] pixels, int i = 0)
        {
            return new SafeDoublePointer(pixels, i);
        }

        /// <summary>
        /// Gets the Pointer from the specified Values.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IUShortPointer GetUShortPointer(ushort[] pixels, int i = 0)
        {
            return new SafeUShortPointer(pixels, i);
        }

        /// <summary>
        /// Gets the Pointer from the specified Values.
        /// This is Endian Dependent so Convert to Bitmap then to UserData for Cross Platforms Efforts
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IUShortPointer GetUShortPointer(byte[] bytes, int i = 0)
        {
            return new SafeUShortPointer(bytes, i);
        }

        /// <summary>
        /// Gets the Pointer from the specified Values.
        /// This is Endian Dependent so Convert to Bitmap then to UserData for Cross Platforms Efforts
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IUShortPointer GetUShortPointer(IntPtr handle, int i = 0)
        {
            return new SafeUShortPointerIntPtr(handle, i);
        }

        /// <summary>
        /// Gets the pixel pointer for the specified byte pixel array
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public static IBytePointer GetBytePointer(this byte[] pixels, int i = 0)
        {
            return new SafeBytePointer(pixels, i);
        }

        /// <summary>
        /// Gets the pixel pointer for the specified ushort pixel array
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public static IBytePointer GetBytePointer(this ushort[] pixels, int i = 0)
        {
            return new SafeBytePointer(pixels, i);
        }
        #endregion
    }
}
