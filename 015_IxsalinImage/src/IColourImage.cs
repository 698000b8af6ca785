/*
 * Holds a colour image as separate red, green and blue pixel lists.
 */
namespace Ixsalin.Image
{
    public interface IColourImage : IImage
    {
        IPixelList RedPixels { get; }
        IPixelList GreenPixels { get; }
        IPixelList BluePixels { get; }
    }
}
