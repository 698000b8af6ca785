/*
 * Pairs an image with an integer ID.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPreFilteredImage
    {
        int ID { get; }
        IImage Image { get; }
    }

}
