using System;
using System.Runtime.InteropServices;

namespace Ixsalin.Core
{
    public static unsafe class RenbeLorWrapper
    {
        private const String DLLPath = "RenbeLor.dll";

        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastByteCopy(byte* source, byte* destination, Int32 nByte);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastPixelCopy(ushort* source, ushort* destination, Int32 nPixel);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastPixelToFloat(ushort* source, float* destination, Int32 nPixel);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastFloatToPixel(float* source, ushort* destination, Int32 nPixel, bool round);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastLookup(ushort* original, byte* lookup, byte* results, Int32 length);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastLookupColour(ushort* redPixels, ushort* greenPixels, ushort* bluePixels, byte* redlookup, byte* greenlookup, byte* bluelookup, byte* results, Int32 length);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastCalcPixelValues(Int32 nPixel, ushort* pixels, Int32* result);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastPixelHistogramCalculate(Int32 nBucket, Int32 bucketSize, Int32* pixelCount, Int32* buckets, ref Int32 start, ref Int32 end, ref bool isValid);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastPixelHistogramMarginCalculate(Int32 bucketSize, Int32 w, Int32 h, Int32 wMargin, Int32 hMargin, ushort* pixels, Int32* results);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastDebayerSetRawPixel(ushort* result, ushort* rawPixel, bool isOddRow, bool isOddColumn, Int32 rawWidth, Int32 finalWidth, Int32 finalHeight, Int32 xGap);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastDebayerInterpolateRows(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastDebayerInterpolateColumns(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd);
        [DllImport(DLLPath)]
        public static unsafe extern void IxsalinFastDebayerInterpolateCentres(ushort* result, Int32 width, Int32 height, bool rowIsOdd, bool columnIsOdd);
    }
}
