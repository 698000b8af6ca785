/*
 * Callback shape that receives one IImage and returns nothing.
 */
namespace Ixsalin.Image
{
    public delegate void ImageHandler(IImage image);
}
