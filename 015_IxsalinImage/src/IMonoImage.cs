/*
 * Image contract that exposes a pixel list and clones itself as another IMonoImage.
 */
namespace Ixsalin.Image
{
    public interface IMonoImage : IImage
    {
        IPixelList Pixels { get; }
        IMonoImage Clone();
    }
}
