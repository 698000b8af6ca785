/*
 * Callback shape that receives one IImagePlus and returns nothing.
 */
namespace Ixsalin.Image
{
    public delegate void ImagePlusHandler(IImagePlus image);
}
