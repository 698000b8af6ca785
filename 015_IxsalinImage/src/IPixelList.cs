/*
 * Contract over a width-by-height grid of 16-bit pixels. Callers can read a pixel by coordinate,
 * take the raw array or a ClonePixels result, and open byte or pixel pointers. It can be filled
 * from a memory-mapped file in 8- or 16-bit form, and it answers statistics, histogram and
 * reduced-histogram queries.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Defines a pixel list.
    /// </summary>
    public interface IPixelList
    {
        Int32 Width { get; }
        Int32 Height { get; }
        Int32 NmrPixel { get; }
        UInt16 First { get; }
        UInt16 Last { get; }
        UInt16[] RawArray { get; }
        IBytePointer CreateBytesPointer();
        IUShortPointer CreatePixelPointer();
        UInt16 this[int x, int y] { get; }
        UInt16[] ClonePixels();
        void SetBytes(IIxsalinMemoryMappedFile file, Boolean is8Bit);
        IStats Stats { get; }
        IHistogram Histogram { get; }
        IHistogram ReducedHistogram(Double margin, Boolean ignoreZero = false);
    }
}
