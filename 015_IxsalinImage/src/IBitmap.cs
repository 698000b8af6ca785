/*
 * Models a parsed bitmap as a file header with a validity flag, file size and offset, and an info
 * header holding dimensions, colour planes, bit depth, compression, image size, resolution and
 * colour counts.
 */
namespace Ixsalin.Image
{
    public interface IBitmap
    {
        IBitmapHeader Header { get; }
        IBitmapInfo Info { get; }
    }

    public interface IBitmapHeader
    {
        bool IsValid { get; }
        int FileSize { get; }
        int Offset { get; }
    }

    public interface IBitmapInfo
    {
        int HeaderSize { get; }
        int Width { get; }
        int Height { get; }
        int ColourPlanes { get; }
        int BitsPerPixel { get; }
        int CompressionMethod { get; }
        int ImageSize { get; }
        int HorizontalResolution { get; }
        int VerticalResolution { get; }
        int NumberOfColours { get; }
        int NumberOfImportantColours { get; }
    }
}
