namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Finds hot pixels in a mono image
    /// </summary>
    public class HotPixelRemoverMonoFindPeaks : IHotPixelRemoverMono
    {
        /// <summary>
        /// How many standard deviations above the image mean a peak must be to be looked at,
        /// and above its neighbours to be a hot pixel.
        /// </summary>
        private const double NmrSD = 5.0;

        /// <summary>
        /// A neighbour raised above the background by more than this share of the peak's own rise is raised too (the peak is a star).
        /// </summary>
        private const double HotNeighbourFraction = 0.3;

        private readonly int[] neighbourValues = new int[8];

        /// <summary>
        /// Removes hot pixels: walks along each row from peak to peak above the threshold, and replaces each peak that is
        /// a single pixel spike (its neighbours stay low, where a star's rise with it) by the median of its neighbours.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        public void RemoveHotPixels(IPixelList pixels)
        {
            Performance.App.TimeAction<IPixelList>(
                IxsalinImagePerformanceSections.Image_HotPixelRemove,
                this.DoRemoveHotPixels,
                pixels);
        }

        private unsafe void DoRemoveHotPixels(IPixelList pixels)
        {
            int width = pixels.Width;
            int height = pixels.Height;
            if (width < 3 || height < 3)
            {
                return;
            }

            IStats stats = pixels.Stats;
            double sd = stats.SD;
            if (sd <= 0)
            {
                return;
            }
            double mean = stats.Mean;
            double threshold = mean + (NmrSD * sd);

            using (var pointer = pixels.CreatePixelPointer())
            {
                ushort* p = pointer.Pointer;
                for (int y = 0; y < height; y++)
                {
                    ushort* row = p + (y * width);
                    int x = 0;
                    while (x < width)
                    {
                        if (row[x] <= threshold)
                        {
                            x++;
                            continue;
                        }

                        ushort* iPixel = row + x;
                        int dx;
                        int peak = x + this.FindLargest(ref iPixel, width - x, out dx);
                        this.CheckPeak(p, width, height, peak, y, mean, sd);
                        x += Math.Max(dx, 1);
                    }
                }
            }
        }

        private unsafe void CheckPeak(ushort* p, int width, int height, int x, int y, double mean, double sd)
        {
            int index = (y * width) + x;
            int value = p[index];

            int nmrNeighbours = 0;
            for (int dy = -1; dy <= 1; dy++)
            {
                int ny = y + dy;
                if (ny < 0 || ny >= height)
                {
                    continue;
                }
                for (int dx = -1; dx <= 1; dx++)
                {
                    int nx = x + dx;
                    if ((dx == 0 && dy == 0) || nx < 0 || nx >= width)
                    {
                        continue;
                    }
                    int neighbour = p[(ny * width) + nx];
                    if (neighbour >= value)
                    {
                        // not a peak of its own
                        return;
                    }
                    this.neighbourValues[nmrNeighbours++] = neighbour;
                }
            }

            Array.Sort(this.neighbourValues, 0, nmrNeighbours);
            double median = nmrNeighbours % 2 == 1
                ? this.neighbourValues[nmrNeighbours / 2]
                : 0.5 * (this.neighbourValues[(nmrNeighbours / 2) - 1] + this.neighbourValues[nmrNeighbours / 2]);

            double excess = value - median;
            if (excess < NmrSD * sd)
            {
                return;
            }

            double raisedLevel = mean + (HotNeighbourFraction * (value - mean));
            int nmrRaised = 0;
            for (int i = 0; i < nmrNeighbours; i++)
            {
                if (this.neighbourValues[i] > raisedLevel)
                {
                    nmrRaised++;
                }
            }

            if (nmrRaised > 1)
            {
                return;
            }

            p[index] = Equation.ClosestUShort(median);
        }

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
