namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Finds hot pixels in a mono image
    /// </summary>
    /// <remarks>
    /// The image is walked cell by cell over a grid. Each cell has its own background level and noise (so gradients across
    /// the image do not matter); a pixel standing well above them is compared with its eight neighbours. A hot pixel is a
    /// single pixel spike: its neighbours stay near the background, where a star's neighbours follow its profile up.
    /// A hot pixel is replaced by the median of its neighbours.
    /// </remarks>
    public class HotPixelRemoverMonoWalkingGrid : IHotPixelRemoverMono, IHotPixelIdentifier
    {
        /// <summary>
        /// The size of a grid cell, in pixels.
        /// </summary>
        private const int CellSize = 32;

        /// <summary>
        /// How many standard deviations above the cell's mean a pixel must be to be looked at.
        /// </summary>
        private const double NmrSD = 5.0;

        /// <summary>
        /// A neighbour raised above the background by more than this share of the pixel's own rise is hot too (part of a star).
        /// The same share as the pre-debayer removers use for hot neighbours.
        /// </summary>
        private const double HotNeighbourFraction = 0.3;

        /// <summary>
        /// A pixel with no hot neighbour and at least this many standard deviations above its neighbours is definitely hot.
        /// </summary>
        private const double DefiniteNmrSD = 2 * NmrSD;

        private readonly int[] neighbourValues = new int[8];

        #region IHotPixelRemoverMono Members

        /// <summary>
        /// Removes hot pixels from an instance of <see cref="IPixelList"/>.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        public unsafe void RemoveHotPixels(IPixelList pixels)
        {
            Performance.App.TimeAction<IPixelList>(
                IxsalinImagePerformanceSections.Image_HotPixelRemove,
                this.DoRemoveHotPixels,
                pixels);
        }
        #endregion

        #region IHotPixelIdentifier Members

        /// <summary>
        /// Identifies the hot pixels of an image.
        /// </summary>
        /// <param name="pixels">The pixels, width x height.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="stats">The stats of the whole image: its SD is the least noise a cell is taken to have.</param>
        /// <returns>The hot pixels found, with the values to replace them by.</returns>
        public unsafe IArray<IHotPixelInfo> Identify(ushort[] pixels, int width, int height, IStats stats)
        {
            if (pixels == null || pixels.Length < width * height)
            {
                return new SimpleArray<IHotPixelInfo>();
            }

            fixed (ushort* p = pixels)
            {
                return this.Identify(p, width, height, stats);
            }
        }
        #endregion

        private unsafe void DoRemoveHotPixels(IPixelList pixels)
        {
            using (var pointer = pixels.CreatePixelPointer())
            {
                ushort* p = pointer.Pointer;
                int width = pixels.Width;

                var hotPixels = this.Identify(p, width, pixels.Height, pixels.Stats);
                foreach (var hotPixel in hotPixels)
                {
                    if (hotPixel.IsValid)
                    {
                        p[(hotPixel.Y * width) + hotPixel.X] = Equation.ClosestUShort(hotPixel.CorrectedValue);
                    }
                }
            }
        }

        private unsafe IArray<IHotPixelInfo> Identify(ushort* p, int width, int height, IStats stats)
        {
            var hotPixels = new SimpleArray<IHotPixelInfo>();
            if (width < 3 || height < 3)
            {
                return hotPixels;
            }

            // a flat image has no noise to stand out of: a pixel must at least be a count above its cell
            double minSD = 1.0;
            if (stats != null && stats.SD > 0)
            {
                minSD = Math.Max(minSD, 0.25 * stats.SD);
            }

            for (int cellY = 0; cellY < height; cellY += CellSize)
            {
                int yEnd = Math.Min(cellY + CellSize, height);
                for (int cellX = 0; cellX < width; cellX += CellSize)
                {
                    int xEnd = Math.Min(cellX + CellSize, width);

                    double mean, sd;
                    CellStats(p, width, cellX, xEnd, cellY, yEnd, out mean, out sd);
                    sd = Math.Max(sd, minSD);

                    double threshold = mean + (NmrSD * sd);
                    for (int y = cellY; y < yEnd; y++)
                    {
                        ushort* row = p + (y * width);
                        for (int x = cellX; x < xEnd; x++)
                        {
                            if (row[x] > threshold)
                            {
                                this.CheckPixel(p, width, height, x, y, mean, sd, hotPixels);
                            }
                        }
                    }
                }
            }

            return hotPixels;
        }

        /// <summary>
        /// The mean and SD of a cell, leaving out the pixels more than three SDs above the mean (stars and hot pixels).
        /// </summary>
        private static unsafe void CellStats(ushort* p, int width, int xStart, int xEnd, int yStart, int yEnd, out double mean, out double sd)
        {
            var all = new Stats();
            for (int y = yStart; y < yEnd; y++)
            {
                ushort* row = p + (y * width);
                for (int x = xStart; x < xEnd; x++)
                {
                    all.AddData(row[x]);
                }
            }

            double limit = all.Mean + (3 * all.SD);
            var clipped = new Stats();
            for (int y = yStart; y < yEnd; y++)
            {
                ushort* row = p + (y * width);
                for (int x = xStart; x < xEnd; x++)
                {
                    if (row[x] <= limit)
                    {
                        clipped.AddData(row[x]);
                    }
                }
            }

            if (clipped.Count > 1)
            {
                mean = clipped.Mean;
                sd = clipped.SD;
            }
            else
            {
                mean = all.Mean;
                sd = all.SD;
            }
        }

        private unsafe void CheckPixel(ushort* p, int width, int height, int x, int y, double mean, double sd, SimpleArray<IHotPixelInfo> hotPixels)
        {
            double value = p[(y * width) + x];

            // the neighbours within the image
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
                    this.neighbourValues[nmrNeighbours++] = p[(ny * width) + nx];
                }
            }

            // a hot pixel stands above all its neighbours
            int maxNeighbour = 0;
            for (int i = 0; i < nmrNeighbours; i++)
            {
                if (this.neighbourValues[i] >= value)
                {
                    return;
                }
                maxNeighbour = Math.Max(maxNeighbour, this.neighbourValues[i]);
            }

            Array.Sort(this.neighbourValues, 0, nmrNeighbours);
            double median = nmrNeighbours % 2 == 1
                ? this.neighbourValues[nmrNeighbours / 2]
                : 0.5 * (this.neighbourValues[(nmrNeighbours / 2) - 1] + this.neighbourValues[nmrNeighbours / 2]);

            // it must stand out of its neighbours as it does out of the cell
            double excess = value - median;
            if (excess < NmrSD * sd)
            {
                return;
            }

            // count the neighbours that are hot too: raised above the background by a share of the pixel's own rise
            double hotNeighbourLevel = mean + (HotNeighbourFraction * (value - mean));
            int nmrHotNeighbours = 0;
            for (int i = 0; i < nmrNeighbours; i++)
            {
                if (this.neighbourValues[i] > hotNeighbourLevel)
                {
                    nmrHotNeighbours++;
                }
            }

            // more than one raised neighbour: the core of a star
            if (nmrHotNeighbours > 1)
            {
                return;
            }

            double sigma = (value - mean) / sd;
            bool isDefinite = nmrHotNeighbours == 0 && excess >= DefiniteNmrSD * sd;
            bool isSidePixel = nmrNeighbours < 8;

            hotPixels.Add(new HotPixelInfo(x, y, value, median, isDefinite, sigma, isSidePixel), false);
        }
    }
}
