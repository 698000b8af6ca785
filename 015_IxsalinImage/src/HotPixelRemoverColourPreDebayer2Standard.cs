/*
 * Removes isolated hot pixels in place from a raw Bayer mosaic before debayering, and offers a
 * variant that does nothing. The standard remover first builds one histogram for each of the four
 * 2x2 Bayer positions and turns each histogram into a mean and SD. It then rewrites every pixel,
 * in a reused float buffer, as the number of SDs it lies above its own position's mean. Next it
 * visits the corners, the edges and the interior, using precomputed neighbour offset sets. It
 * collects pixels that stand out and have at most two bright neighbours that are not themselves
 * part of a bright cluster. Only after all detection is done are the collected pixels overwritten,
 * so every decision is made on the original values.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// RemoveHotPixels returns at once and leaves the pixels unchanged.
    /// </summary>
    public class HotPixelRemoverColourPreDebayer2Empty : IHotPixelRemoverColourPreDebayer2
    {
        #region IHotPixelRemoverColourPreDebayer2 Members

        public void RemoveHotPixels(IUShortPointer pixels, int width, int height)
        { 
        }
        #endregion
    }

    public partial class HotPixelRemoverColourPreDebayer2Standard : IHotPixelRemoverColourPreDebayer2
    {
        #region "Structures"

        /// <summary>
        /// One detected hot pixel: its index in the row-major mosaic and the mean SD value of its
        /// non-hot neighbours, which later becomes its replacement level.
        /// </summary>
        private struct HotPixel
        {
            #region "Constructors"

            public HotPixel(int index, float neighbourAverage)
                : this()
            {
                Index = index;
                NeighbourAverage = neighbourAverage;
            }
            #endregion


            #region "Properties"

            public int Index { get; private set; }

            public float NeighbourAverage { get; private set; }
            #endregion
        }

        /// <summary>
        /// A neighbour whose SD value passed the 0.3 × centre threshold in FindHotNeighbours, kept
        /// with its index so that its own neighbourhood can be searched next.
        /// </summary>
        private struct HotNeighbour
        {
            #region "Constructors"

            public HotNeighbour(int index, float sd)
                : this()
            { 
                Index = index;
                SD = sd;
            }
            #endregion


            #region "Properties"

            public int Index { get; private set; }

            public float SD { get; private set; }
            #endregion
        }
        #endregion


        #region "Fields"

        /// <summary>
        /// Threshold in SDs of the pixel's own Bayer position: a pixel below 1.1 is never a
        /// candidate. The same value is the multiplier in the isolation test in CheckIfHotPixel.
        /// </summary>
        private double nmrSD;

        /// <summary>
        /// Dimensions of the current image. Width also tells InitOffsetArray whether its offset
        /// sets are still valid.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Per-pixel SD values, in the same row-major layout as the raw pixels. The buffer is kept
        /// between calls and reallocated only when the pixel count changes.
        /// </summary>
        private float[] sdPixels;

        /// <summary>
        /// Neighbour index offsets, indexed [column class, row class]. Each class is 0 for the
        /// first column or row, 1 for the interior and 2 for the last, so each set lists only the
        /// neighbours that lie inside the image.
        /// </summary>
        private IArray<int>[,] offsetArray;

        /// <summary>
        /// Hot pixels found in the current call, cleared at the start of each call. hotNeighbours
        /// is scratch space that every FindHotNeighbours call overwrites.
        /// </summary>
        private SimpleArray<HotPixel> hotPixels;
        private SimpleArray<HotNeighbour> hotNeighbours;

        /// <summary>
        /// Receives the mean and SD of each Bayer position from CalculateStats.
        /// </summary>
        private DebayerStats debayerStats;

        // the histograms of the four bayer positions: top left, top right, bottom left, bottom right of each 2x2 block
        private int[][] positionCounts;
        #endregion


        #region "Constructors"

        public HotPixelRemoverColourPreDebayer2Standard()
        {
            nmrSD = 1.1;
            width = 0;
            height = 0;
            hotPixels = new SimpleArray<HotPixel>();
            hotNeighbours = new SimpleArray<HotNeighbour>();
            offsetArray = new IArray<int>[3, 3];

            debayerStats = new DebayerStats();
        }
        #endregion


        #region IHotPixelRemoverColourPreDebayer2 Members

        /// <summary>
        /// Removes hot pixels from a raw (not yet debayered) colour image, in place.
        /// Each pixel is measured in standard deviations of its own bayer position (colour); a pixel standing out of its
        /// neighbours, with no more than two hot neighbours that are not themselves part of a larger bright area, is replaced
        /// by the average level of its other neighbours (in its own colour's scale).
        /// </summary>
        /// <param name="pixels">The raw pixels.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public unsafe void RemoveHotPixels(IUShortPointer pixels, int width, int height)
        {
            if (width < 4 || height < 4)
            {
                return;
            }

            UInt16* monoPixels = pixels.Pointer;
            int size = width * height;

            // Init must run before the SD pass because it sizes sdPixels and, when the width
            // changes, rebuilds the offsets that the checks below depend on.
            Init(width, height);

            // stats of each bayer position
            CalculateStats(monoPixels, width, height);

            // In these tables the row index is y % 2 and the column index is x % 2, so [0, 1] is
            // the second pixel of the first row of each 2x2 block.
            float[,] means = new float[2, 2];
            float[,] sds = new float[2, 2];
            means[0, 0] = (float)debayerStats.TopLeft.Mean;
            means[0, 1] = (float)debayerStats.TopRight.Mean;
            means[1, 0] = (float)debayerStats.BottomLeft.Mean;
            means[1, 1] = (float)debayerStats.BottomRight.Mean;
            sds[0, 0] = (float)debayerStats.TopLeft.SD;
            sds[0, 1] = (float)debayerStats.TopRight.SD;
            sds[1, 0] = (float)debayerStats.BottomLeft.SD;
            sds[1, 1] = (float)debayerStats.BottomRight.SD;

            for (int yValue = 0; yValue < 2; yValue++)
            {
                for (int xValue = 0; xValue < 2; xValue++)
                {
                    float sd = sds[yValue, xValue];
                    // The !(sd > 0) form also catches NaN, because every comparison with NaN is
                    // false; in that case the image is returned unchanged.
                    if (!(sd > 0) || float.IsInfinity(sd))
                    {
                        // a flat (or empty) colour: nothing can stand out of it
                        return;
                    }
                }
            }

            // the pixels in SDs of their own colour
            for (int y = 0; y < height; y++)
            {
                // Each row alternates between the two positions of its block row. For example, a
                // pixel of 1200 at a position with mean 1000 and SD 100 becomes (1200 − 1000) ×
                // 0.01 = 2.0.
                int yValue = y % 2;
                float mean0 = means[yValue, 0];
                float mean1 = means[yValue, 1];
                float sdReciprocal0 = 1 / sds[yValue, 0];
                float sdReciprocal1 = 1 / sds[yValue, 1];

                int index = y * width;
                for (int x = 0; x < width; x += 2)
                {
                    sdPixels[index] = (monoPixels[index] - mean0) * sdReciprocal0;
                    index++;
                    // With an odd width the last column has an even x, so this guard stops the
                    // second write from running into the next row.
                    if (x + 1 < width)
                    {
                        sdPixels[index] = (monoPixels[index] - mean1) * sdReciprocal1;
                        index++;
                    }
                }
            }

            // Clearing here drops the previous call's results before any check runs.
            hotPixels.Clear();
            hotNeighbours.Clear();

            // Hotpixels on corners:
            CheckIfHotPixel(0, 0, 0, sdPixels[0], offsetArray[0, 0]);
            // Corner offset sets are looked up as [x class, y class]. The top right corner is x =
            // width − 1, y = 0, hence [2, 0]; the bottom left corner sits at index size − width.
            CheckIfHotPixel(width - 1, 0, width - 1, sdPixels[width - 1], offsetArray[2, 0]);
            CheckIfHotPixel(0, height - 1, size - width, sdPixels[size - width], offsetArray[0, 2]);
            CheckIfHotPixel(width - 1, height - 1, size - 1, sdPixels[size - 1], offsetArray[2, 2]);

            // Hotpixels on top and bottom rows (bar corners)
            int indexBottomRow = size - width;
            // The edge loops skip x = 0 and x = width − 1 because the corners were handled above.
            // Each edge uses the offset set that omits the row or column lying outside the image.
            for (int x = 1; x < width - 1; x++)
            {
                CheckIfHotPixel(x, 0, x, sdPixels[x], offsetArray[1, 0]);
                CheckIfHotPixel(x, height - 1, indexBottomRow + x, sdPixels[indexBottomRow + x], offsetArray[1, 2]);
            }

            // Hotpixels on left and right columns (bar corners)
            int indexLeft = width;
            int indexRight = width + width - 1;
            for (int y = 1; y < height - 1; y++)
            {
                CheckIfHotPixel(0, y, indexLeft, sdPixels[indexLeft], offsetArray[0, 1]);
                CheckIfHotPixel(width - 1, y, indexRight, sdPixels[indexRight], offsetArray[2, 1]);

                indexLeft += width;
                indexRight += width;
            }

            // Hotpixels on middle:
            IArray<int> offsetMiddle = offsetArray[1, 1];
            // Interior pixels have all eight neighbours. index starts at the row start and is
            // incremented before use, so at x = 1 it already points at y × width + 1.
            for (int y = 1; y < height - 1; y++)
            {
                int index = y * width;
                for (int x = 1; x < width - 1; x++)
                {
                    index++;

                    float pixSD = sdPixels[index];
                    // This repeats the threshold that CheckIfHotPixel applies itself, so the call
                    // and its neighbour search are skipped for ordinary pixels.
                    if (pixSD < nmrSD)
                    {
                        continue;
                    }

                    CheckIfHotPixel(x, y, index, pixSD, offsetMiddle);
                }
            }

            // Replace hotpixels: the neighbours' average level, in the hot pixel's own colour
            foreach (HotPixel hotPixel in hotPixels)
            {
                // The position within the 2x2 block comes from the column (index % width) and the
                // row (index / width). For example, with width 6, index 15 is x 3, y 2, which
                // selects row 0, column 1 of the tables.
                int index = hotPixel.Index;
                int xValue = (index % width) % 2;
                int yValue = (index / width) % 2;

                float mean = means[yValue, xValue];
                float sd = sds[yValue, xValue];
                // Maps the neighbours' mean SD back to a level in this pixel's own colour: mean
                // 1000, SD 100 and a neighbour average of 0.2 give 1020. Because detection
                // finished before this loop, replacing one pixel never changes another pixel's
                // test.
                monoPixels[index] = Equation.ClosestUShort(mean + (hotPixel.NeighbourAverage * sd));
            }
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Order matters here: InitOffsetArray compares the incoming width with the stored one
        /// before this method overwrites it.
        /// </summary>
        private void Init(int width, int height)
        {
            InitOffsetArray(width);

            this.width = width;
            this.height = height;

            int size = width * height;
            if (sdPixels == null)
            {
                sdPixels = new Single[size];
            }
            else
            {
                if (sdPixels.Length != size)
                {
                    sdPixels = new Single[size];
                }
            }
        }

        /// <summary>
        /// Offsets are row-major index deltas: ±1 is left or right and ±width is up or down. The
        /// sets are rebuilt only when the width changes, since height enters no offset, and the
        /// stored width starts at 0 so the first call always builds them. For width 10, the
        /// interior set is −11, −10, −9, −1, +1, +9, +10, +11.
        /// </summary>
        private void InitOffsetArray(int width)
        {
            if (this.width == width)
            {
                return;
            }
            this.width = width;

            // 0, 0
            SimpleArray<int> cornerTopLeft = new SimpleArray<int>();
            cornerTopLeft.Add(+1);
            cornerTopLeft.Add(+width);
            cornerTopLeft.Add(+width + 1);
            offsetArray[0, 0] = cornerTopLeft;

            SimpleArray<int> offsetsTop = new SimpleArray<int>();
            offsetsTop.Add(-1);
            offsetsTop.Add(+1);
            offsetsTop.Add(width - 1);
            offsetsTop.Add(width);
            offsetsTop.Add(width + 1);
            offsetArray[1, 0] = offsetsTop;

            SimpleArray<int> cornerTopRight = new SimpleArray<int>();
            cornerTopRight.Add(-1);
            cornerTopRight.Add(width - 1);
            cornerTopRight.Add(width);
            offsetArray[2, 0] = cornerTopRight;

            SimpleArray<int> offsetsLeft = new SimpleArray<int>();
            offsetsLeft.Add(-width);
            offsetsLeft.Add(-width + 1);
            offsetsLeft.Add(+1);
            offsetsLeft.Add(width);
            offsetsLeft.Add(width + 1);
            offsetArray[0, 1] = offsetsLeft;

            SimpleArray<int> offsetsMiddle = new SimpleArray<int>();
            offsetsMiddle.Add(-width - 1);
            offsetsMiddle.Add(-width);
            offsetsMiddle.Add(-width + 1);
            offsetsMiddle.Add(-1);
            offsetsMiddle.Add(+1);
            offsetsMiddle.Add(width - 1);
            offsetsMiddle.Add(width);
            offsetsMiddle.Add(width + 1);
            offsetArray[1, 1] = offsetsMiddle;

            SimpleArray<int> offsetsRight = new SimpleArray<int>();
            offsetsRight.Add(-width - 1);
            offsetsRight.Add(-width);
            offsetsRight.Add(-1);
            offsetsRight.Add(width - 1);
            offsetsRight.Add(width);
            offsetArray[2, 1] = offsetsRight;

            SimpleArray<int> cornerBottomLeft = new SimpleArray<int>();
            cornerBottomLeft.Add(-width);
            cornerBottomLeft.Add(-width + 1);
            cornerBottomLeft.Add(+1);
            offsetArray[0, 2] = cornerBottomLeft;

            SimpleArray<int> offsetsBottom = new SimpleArray<int>();
            offsetsBottom.Add(-width - 1);
            offsetsBottom.Add(-width);
            offsetsBottom.Add(-width + 1);
            offsetsBottom.Add(-1);
            offsetsBottom.Add(+1);
            offsetArray[1, 2] = offsetsBottom;

            SimpleArray<int> cornerBottomRight = new SimpleArray<int>();
            cornerBottomRight.Add(-width - 1);
            cornerBottomRight.Add(-width);
            cornerBottomRight.Add(-1);
            offsetArray[2, 2] = cornerBottomRight;
        }


        /// <summary>
        /// Decides whether one pixel is isolated enough to count as hot. With no hot neighbours it
        /// must also stand nmrSD × SD above the mean of its neighbours. With one hot neighbour,
        /// that neighbour must itself have at most one hot neighbour; with two, each must have at
        /// most two. With three or more, or after a failed test, nothing is added.
        /// </summary>
        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (sdPixels[iPixel] < nmrSD)
            {
                return;
            }
            // nh keeps the statistics of the centre pixel's own non-hot neighbours. Later
            // neighbour-of-neighbour searches replace hotNeighbours but not nh, so the replacement
            // level always comes from this search.
            IStats nh = FindHotNeighbours(iPixel, sd, offsets);
            if (hotNeighbours.Count == 0)
            {
                // For example, a neighbour mean of 0.2 with an SD of 0.5 requires sd ≥ 0.2 + 1.1 ×
                // 0.5 = 0.75. If all the neighbours are equal, nh.SD is 0 and any sd at or above
                // their mean passes.
                if (sd < nh.Mean + nmrSD * nh.SD)
                { // not hot out of surrounding, therefore a bright star??
                    return;
                }
                hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                return;
            }
            if (hotNeighbours.Count == 1)
            {
                // Either 
                // a) a star/planet, or 
                // b) a bright hot pixel with a single neighbour that exceeds the NMR SD threshold.
                // Check nh(s)
                FindHotNeighboursOfNeighbour(hotNeighbours[0]);
                // The call above replaced hotNeighbours with the neighbour's own hot neighbours,
                // judged against 0.3 × the neighbour's SD; the centre pixel can be among them.
                if (hotNeighbours.Count <= 1)
                {
                    // definite hot pixel
                    hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                    return;
                }

                // More hotpixels appeared in check:
                // * 'possible' cluster, probably star or planet
            }
            else if (hotNeighbours.Count == 2)
            {
                // Both neighbours are copied out first because the first neighbour search clears
                // hotNeighbours, which would otherwise lose the second.
                HotNeighbour nh1 = hotNeighbours[0];
                HotNeighbour nh2 = hotNeighbours[1];
                FindHotNeighboursOfNeighbour(nh1);
                if (hotNeighbours.Count <= 2)
                {
                    // maybe hot pixel
                    FindHotNeighboursOfNeighbour(nh2);
                    if (hotNeighbours.Count <= 2)
                    {
                        // definite hot pixel
                        hotPixels.Add(new HotPixel(iPixel, (float)nh.Mean), true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Splits the given neighbours by a threshold of 0.3 × the centre SD: those above it go
        /// into hotNeighbours, which is cleared first, and the rest feed the returned statistics.
        /// For example, sd 5.0 gives a threshold of 1.5, so a neighbour at 1.6 is hot and one at
        /// 1.4 counts towards the mean. When every neighbour is hot, the returned stats hold no
        /// data.
        /// </summary>
        private IStats FindHotNeighbours(int iPixel, float sd, IArray<int> offsets)
        {
            hotNeighbours.Clear();
            float hnSD = 0.3f * sd;
            Stats nhStats = new Stats();
            foreach (int offset in offsets)
            {
                int iHn = iPixel + offset;
                float hn_sd = sdPixels[iHn];
                if (hn_sd > hnSD)
                {
                    hotNeighbours.Add(new HotNeighbour(iHn, hn_sd), true);
                }
                else
                {
                    nhStats.AddData(hn_sd);
                }
            }
            return nhStats;
        }

        /// <summary>
        /// Picks the offset set for the neighbour's own position, using the same 0/1/2 classes as
        /// RemoveHotPixels, so a search around an edge or corner neighbour reads only inside the
        /// image. For example, with width 8, index 15 is x 7 (class 2) and y 1 (class 1), giving
        /// offsetArray[2, 1].
        /// </summary>
        private void FindHotNeighboursOfNeighbour(HotNeighbour hn)
        {
            int iHn = hn.Index;
            int x = iHn % width;
            int y = iHn / width;
            if (x >= width - 1)
            {
                x = 2;
            }
            else if (x != 0)
            {
                x = 1;
            }
            if (y >= height - 1)
            {
                y = 2;
            }
            else if (y != 0)
            {
                y = 1;
            }
            IArray<int> offsets = offsetArray[x, y];
            FindHotNeighbours(iHn, hn.SD, offsets);
        }

        private double AverageSDOfNeighbours(int x, int y, IArray<int> offsets)
        {
            int index = y * width + x;
            double count = 0;
            double sum = 0;
            foreach (int offset in offsets)
            {
                int iHn = index + offset;
                if (sdPixels[iHn] <= nmrSD)
                {
                    count++;
                    sum += sdPixels[iHn];
                }
            }
            if (count == 0)
            {
                return 0;
            }
            return sum / count;
        }
        unsafe private bool CheckSuperHotPixel(UInt16* monoPixels, int x, int y, int iPixel, IArray<int> offsets)
        {
            foreach (int offset in offsets)
            {
                if (monoPixels[iPixel + offset] > 20000)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works out the mean and SD of each of the four bayer positions from their histograms.
        /// </summary>
        private unsafe void CalculateStats(UInt16* monoPixels, int width, int height)
        {
            // The four 65 536-bin histograms are allocated once and cleared on later calls. A
            // pixel's histogram index is 2 × (y % 2) + x % 2, in the order TopLeft, TopRight,
            // BottomLeft, BottomRight.
            if (positionCounts == null)
            {
                positionCounts = new int[4][];
                for (int i = 0; i < 4; i++)
                {
                    positionCounts[i] = new int[UInt16.MaxValue + 1];
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    Array.Clear(positionCounts[i], 0, positionCounts[i].Length);
                }
            }

            for (int y = 0; y < height; y++)
            {
                int[] even = positionCounts[2 * (y % 2)];
                int[] odd = positionCounts[(2 * (y % 2)) + 1];
                UInt16* row = monoPixels + (y * width);
                int x = 0;
                for (; x + 1 < width; x += 2)
                {
                    even[row[x]]++;
                    odd[row[x + 1]]++;
                }
                // With an odd width, the final pixel of the row has an even x and so is counted in
                // the even histogram.
                if (x < width)
                {
                    even[row[x]]++;
                }
            }

            // Each histogram is handed to SetMeanSD together with the matching position's stats
            // object, and RemoveHotPixels reads Mean and SD back from those objects.
            debayerStats.SetMeanSD((MeanSD)debayerStats.TopLeft, positionCounts[0]);
            debayerStats.SetMeanSD((MeanSD)debayerStats.TopRight, positionCounts[1]);
            debayerStats.SetMeanSD((MeanSD)debayerStats.BottomLeft, positionCounts[2]);
            debayerStats.SetMeanSD((MeanSD)debayerStats.BottomRight, positionCounts[3]);
        }
        #endregion
    }
}
