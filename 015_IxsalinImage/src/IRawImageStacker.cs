/*
 * Exposes the astro image stacker and a handler for the stacked image.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IRawImageStacker
    {
        IAstroImageStacker ImageStacker { get; }
        ISmartHandler<IImage> StackedImage { get; }
    }
}
