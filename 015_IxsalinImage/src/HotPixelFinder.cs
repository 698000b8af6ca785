/*
 * Splits detected stars into hot pixels and real stars: any star with a radius under 1 is taken as
 * a single hot pixel.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelFinder
    {
        /// <summary>
        /// Overload for callers that need only the hot pixels; the remaining stars are discarded.
        /// </summary>
        public static IArray<IHotPixel> FindHotPixels(IPixelList pixels, IArray<IImageStar> stars)
        {
            IArray<IImageStar> notUsed;
            return FindHotPixels(pixels, stars, out notUsed);
        }

        public unsafe static IArray<IHotPixel> FindHotPixels(IPixelList pixels, IArray<IImageStar> stars, out IArray<IImageStar> goodStarsOut)
        {
            SimpleArray<IImageStar> starList = new SimpleArray<IImageStar>();
            SimpleArray<IHotPixel> pixelList = new SimpleArray<IHotPixel>();
            int width = pixels.Width;

            using (var wrapper = pixels.CreatePixelPointer())
            {
                ushort* pointer = wrapper.Pointer;
                // Each element is cast to ImageStar. A hot pixel's value is read row-major at the
                // star position truncated to integers, so (3.7, 2.2) in a 100-wide image reads
                // index 203.
                foreach (ImageStar star in stars)
                {
                    if (star.Radius < 1)
                    {
                        var position = star.Position;
                        pixelList.Add( new HotPixel(position, pointer[(int)position.Y * width + (int)position.X]));
                        continue;
                    }
                    
                    starList.Add(star);
                }
            }
            goodStarsOut = starList;
            return pixelList;
        }
    }    
}
