using System.Runtime.InteropServices;

namespace Ixsalin.WPF
{
    /// <summary>
    /// The avifil32 stream header and bitmap header, with the Windows layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct AVISTREAMINFOW
    {
        public uint fccType, fccHandler, dwFlags, dwCaps;
        public ushort wPriority, wLanguage;
        public uint dwScale, dwRate, dwStart, dwLength, dwInitialFrames, dwSuggestedBufferSize, dwQuality, dwSampleSize;
        public uint rect_left, rect_top, rect_right, rect_bottom;
        public uint dwEditCount, dwFormatChangeCount;
        public ushort szName0, szName1;
        public fixed ushort szName[62];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BITMAPINFOHEADER
    {
        public uint biSize;
        public int biWidth, biHeight;
        public ushort biPlanes, biBitCount;
        public uint biCompression, biSizeImage;
        public int biXPelsPerMeter, biYPelsPerMeter;
        public uint biClrUsed, biClrImportant;
    }
}
