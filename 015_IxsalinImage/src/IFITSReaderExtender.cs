using System;

namespace Ixsalin.Image
{
    public static class IFITSReaderExtender
    {
        public static IImage ReadImage(this IFITSReader reader, string path)
        {
            var empty = new ushort[0];

            return reader.ReadImage(path, ref empty);
        }

        /// <summary>
        /// Gets the <see cref="IImage"/> using X and Y values of first tiles data.
        /// </summary>
        /// <param name="path">The file to read from.</param>
        /// <param name="x">X position of the first tile to transform as pixel list.</param>
        /// <param name="y">Y position of the first tile to transform as pixel list.</param>
        /// <returns>The IImage for the read file. This will return null if the file could not be read.</returns>
        public static IImage ReadImage(this IFITSReader reader, string path, Int32 x, Int32 y)
        {
            ushort[] empty = new ushort[0];

            return reader.ReadImage(path, ref empty, 1, x, y);
        }
    }
}
