namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Finds hot pixels in a mono image
    /// </summary>
    public class HotPixelRemoverMonoFindPeaks : IHotPixelRemoverMono
    {
        private unsafe int FindLargest(ref ushort* iPixel, int nEnd, out int dx)
        {
            ushort max = *iPixel;
            int x = 0;
            int nTimesBelow = 0;
            for (int xx = 1; xx < nEnd; xx++)
            {
                iPixel++;

                if (*iPixel > max)
                {
                    nTimesBelow = 0;
                    max = *iPixel;
                    x = xx;
                    continue;
                }

                if (++nTimesBelow <= 4)
                {
                    continue;
                }

                dx = xx;
                return x;
            }

            dx = nEnd;
            return x;
        }
    }
}
