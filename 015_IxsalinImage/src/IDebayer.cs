/*
 * Defines debayering at three levels: raw ushort arrays split into red, green and blue arrays by
 * size and Bayer offsets, and image-level forms that fill supplied channel editors, the third also
 * taking binning info. IDebayerStats holds a mean and SD for each of four corner positions.
 */
namespace Ixsalin.Image
{
    public interface IDebayer
    {
        void Perform(ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset, out ushort[] redPixels, out ushort[] greenPixels, out ushort[] bluePixels);
    }

    public interface IDebayer2
    {
        IColourImage CreateImage(IImageDetails details, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue);
    }

    public interface IDebayer3
    {
        IColourImage CreateImage(IImageDetails details, IBinningInfo binningInfo, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue);
    }

    public interface IDebayerStats
    {
        IMeanSD TopLeft { get; }
        IMeanSD TopRight { get; }
        IMeanSD BottomLeft { get; }
        IMeanSD BottomRight { get; }
    }
}
