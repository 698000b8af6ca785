/*
 * Raw image that bundles its pixels with details, image type, a hot-pixel list and binning
 * information.
 */
using System;

namespace Ixsalin.Image
{
    public interface IRawImage
    {
        IImageDetails Details { get; }
        
        ImageType Type { get; }

        IPixelList Pixels { get; }

        IPermanentHotPixelList HotPixels { get; }

        IBinningInfo BinningInfo { get; }
    }
}
