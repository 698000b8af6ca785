/*
 * Static unsafe layer: every method but one passes its pointers and counts unchanged to the
 * FastPixelKernels method of the same name, adding no checks. Callers therefore own buffer sizes,
 * null pointers and pinning. The histogram method is the exception: it pins its ref arguments so
 * the kernel can write start, end and validity through pointers into the caller's variables.
 */
using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Hands the fast pixel kernels on to FastPixelKernels, which stands where the native RenbeLor.dll was called.
    /// </summary>
    public static unsafe class RenbeLorWrapper
    {
        /// <summary>
        /// Counts are passed on as given; nothing here checks pointers for null or buffers for
        /// length.
        /// </summary>
        public static unsafe void IxsalinFastByteCopy(byte* source, byte* destination, Int32 nByte)
        {
            FastPixelKernels.IxsalinFastByteCopy(source, destination, nByte);
        }
        /// <summary>
        /// The pointer type sets the element size: ushort* moves two bytes per element and float*
        /// four, so nPixel and nByte are not interchangeable.
        /// </summary>
        public static unsafe void IxsalinFastPixelCopy(ushort* source, ushort* destination, Int32 nPixel)
        {
            FastPixelKernels.IxsalinFastPixelCopy(source, destination, nPixel);
        }
        public static unsafe void IxsalinFastPixelToFloat(ushort* source, float* destination, Int32 nPixel)
        {
            FastPixelKernels.IxsalinFastPixelToFloat(source, destination, nPixel);
        }
        /// <summary>
        /// round is passed through unchanged; how floats map to ushort is decided by the kernel.
        /// </summary>
        public static unsafe void IxsalinFastFloatToPixel(float* source, ushort* destination, Int32 nPixel, bool round)
        {
            FastPixelKernels.IxsalinFastFloatToPixel(source, destination, nPixel, round);
        }
        public static unsafe void IxsalinFastLookup(ushort* original, byte* lookup, byte* results, Int32 length)
        {
            FastPixelKernels.IxsalinFastLookup(original, lookup, results, length);
        }
        /// <summary>
        /// Takes three separate channel arrays, each with its own lookup table, and writes all
        /// output into one results buffer.
        /// </summary>
        public static unsafe void IxsalinFastLookupColour(ushort* redPixels, ushort* greenPixels, ushort* bluePixels, byte* redlookup, byte* greenlookup, byte* bluelookup, byte* results, Int32 length)
        {
            FastPixelKernels.IxsalinFastLookupColour(redPixels, greenPixels, bluePixels, redlookup, greenlookup, bluelookup, results, length);
        }
        public static unsafe void IxsalinFastCalcPixelValues(Int32 nPixel, ushort* pixels, Int32* result)
        {
            FastPixelKernels.IxsalinFastCalcPixelValues(nPixel, pixels, result);
        }
        /// <summary>
        /// The three ref arguments return results: the kernel writes through pointers to them, so
        /// after the call they hold its output.
        /// </summary>
        public static unsafe void IxsalinFastPixelHistogramCalculate(Int32 nBucket, Int32 bucketSize, Int32* pixelCount, Int32* buckets, ref Int32 start, ref Int32 end, ref bool isValid)
        {
            // Taking the address of a ref parameter needs fixed, because it may point into a
            // movable heap object. The pin ends with the block, so the kernel must not keep these
            // pointers.
            fixed (Int32* startPointer = &start, endPointer = &end)
            fixed (bool* isValidPointer = &isValid)
            {
                FastPixelKernels.IxsalinFastPixelHistogramCalculate(nBucket, bucketSize, pixelCount, buckets, startPointer, endPointer, isValidPointer);
            }
        }
        public static unsafe void IxsalinFastPixelHistogramMarginCalculate(Int32 bucketSize, Int32 w, Int32 h, Int32 wMargin, Int32 hMargin, ushort* pixels, Int32* results)
        {
            FastPixelKernels.IxsalinFastPixelHistogramMarginCalculate(bucketSize, w, h, wMargin, hMargin, pixels, results);
        }
        public static unsafe void IxsalinFastDebayerSetRawPixel(ushort* result, ushort* rawPixel, bool isOddRow, bool isOddColumn, Int32 rawWidth, Int32 finalWidth, Int32 finalHeight, Int32 xGap)
        {
            FastPixelKernels.IxsalinFastDebayerSetRawPixel(result, rawPixel, isOddRow, isOddColumn, rawWidth, finalWidth, finalHeight, xGap);
        }
        public static unsafe void IxsalinFastDebayerInterpolateRows(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd)
        {
            FastPixelKernels.IxsalinFastDebayerInterpolateRows(result, width, height, rowIsOdd, columnIsOdd);
        }
        public static unsafe void IxsalinFastDebayerInterpolateColumns(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd)
        {
            FastPixelKernels.IxsalinFastDebayerInterpolateColumns(result, width, height, rowIsOdd, columnIsOdd);
        }
        public static unsafe void IxsalinFastDebayerInterpolateCentres(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd)
        {
            FastPixelKernels.IxsalinFastDebayerInterpolateCentres(result, width, height, rowIsOdd, columnIsOdd);
        }
    }
}
