/*
 * Total pixel count: the details' X pixel count times its Y pixel count.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ICameraExtender
    {

        public static int NmrPixel(this ICamera camera)
        {
            return camera.Details.NmrPixelsX * camera.Details.NmrPixelsY;
        }
    }
}
