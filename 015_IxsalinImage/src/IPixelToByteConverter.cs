/*
 * Converts a given length of 16-bit pixels, from an array or a pointer, to bytes. The array
 * manager is optional and defaults to null.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelToByteConverter
    {
        Byte[] Perform(UInt16[] pixels, int length, IResultArrayManager<Byte> arrayManager = null);
        byte[] Perform(IUShortPointer pointer, int length, IResultArrayManager<byte> arrayManager = null);
    }
}
