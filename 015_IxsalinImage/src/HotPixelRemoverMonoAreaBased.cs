/*
 * Finds and replaces isolated bright pixels in a 16-bit mono image. Each pixel is first
 * standardised against the whole image's mean and SD, then each bright pixel is judged against its
 * 3x3 neighbourhood. DoRemoveHotPixels fills sdPixels, then visits the corners, the edges and the
 * interior, each with the matching neighbour-offset set from offsetArray. CheckIfHotPixel decides
 * each pixel with the help of FindHotNeighbours and FindHotNeighboursOfNeighbour, which share the
 * hotNeighbours list and the statsSDs buffer as scratch, so each call overwrites what the previous
 * one left. Accepted pixels collect in hotPixels and are finally overwritten in the raw buffer
 * with the mean of their cooler neighbours, converted back from standard deviations.
 */
namespace Ixsalin.Image
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Ixsalin.Core;

    /// <summary>
    /// Removes hot pixels from a mono image by comparing each pixel with its neighbours.
    /// </summary>
    public class HotPixelRemoverMonoAreaBased : IHotPixelRemoverMono
    {
        /// <summary>
        /// Threshold in image standard deviations: a pixel is only considered when its standardised
        /// value is at least this, and with no hot neighbour it must also lie this many neighbour
        /// SDs above the neighbours' mean.
        /// </summary>
        private double nmrSD;
        /// <summary>
        /// Image width of the last run; InitOffsetArray also uses it to tell whether the offsets
        /// are still valid.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// (value - mean) / sd for every pixel of the current image, row-major; reused between runs
        /// with the same pixel count.
        /// </summary>
        private float[] sdPixels;
        /// <summary>
        /// Neighbour index offsets indexed [column class, row class], where 0 is the first column
        /// or row, 2 the last and 1 anything between, so an edge pixel only gets offsets that stay
        /// inside the image.
        /// </summary>
        private IArray<int>[,] offsetArray;
        /// <summary>
        /// Scratch for the standardised values of the neighbours that are not hot; eight is the
        /// most neighbours any offset set holds.
        /// </summary>
        private float[] statsSDs;
        /// <summary>
        /// Hot pixels found by the last run, exposed through HotPixels.
        /// </summary>
        private PublicArray<IHotPixel, HotPixel> hotPixels;
        /// <summary>
        /// Scratch filled by FindHotNeighbours with the neighbours above its cut; it must be read
        /// right after each call, since the next call clears it.
        /// </summary>
        private SimpleArray<HotPixel> hotNeighbours;

        /// <summary>
        /// Initializes a new instance of the <see cref="HotPixelRemoverMonoAreaBased"/> class.
        /// </summary>
        public HotPixelRemoverMonoAreaBased()
        {
            this.nmrSD = 1.1;
            this.width = 0;
            this.height = 0;
            this.hotPixels = new PublicArray<IHotPixel, HotPixel>(null);
            this.hotNeighbours = new SimpleArray<HotPixel>();
            this.offsetArray = new IArray<int>[3, 3];
            this.statsSDs = new float[8];
        }

        /// <summary>
        /// Prepares the offsets and the sdPixels buffer for an image of the given size; the buffer
        /// is reallocated only when the pixel count changes.
        /// </summary>
        private void Init(int width, int height)
        {
            InitOffsetArray(width);
            this.width = width;
            this.height = height;
            var nmrPixel = width * height;
            if (this.sdPixels == null)
            {
                this.sdPixels = new float[nmrPixel];
            }
            else if (this.sdPixels.Length != nmrPixel)
            {
                this.sdPixels = new float[nmrPixel];
            }
        }

        /// <summary>
        /// Builds the nine offset sets for one row length; this is skipped when the width is
        /// unchanged, since the offsets depend on nothing else. Example for width 100: the centre
        /// set is -101, -100, -99, -1, 1, 99, 100, 101 and the top-left set is 1, 100, 101.
        /// </summary>
        private void InitOffsetArray(int width)
        {
            if (this.width == width)
            {
                return;
            }

            this.width = width;
            var topLeft = new SimpleArray<int>();
            topLeft.Add(1, true);
            topLeft.Add(width, true);
            topLeft.Add(width + 1, true);
            this.offsetArray[0, 0] = topLeft;
            var top = new SimpleArray<int>();
            top.Add(-1, true);
            top.Add(1, true);
            top.Add(width - 1, true);
            top.Add(width, true);
            top.Add(width + 1, true);
            this.offsetArray[1, 0] = top;
            var topRight = new SimpleArray<int>();
            topRight.Add(-1, true);
            topRight.Add(width - 1, true);
            topRight.Add(width, true);
            this.offsetArray[2, 0] = topRight;

            var left = new SimpleArray<int>();
            left.Add(-width, true);
            left.Add(-width + 1, true);
            left.Add(1, true);
            left.Add(width, true);
            left.Add(width + 1, true);
            this.offsetArray[0, 1] = left;
            var centre = new SimpleArray<int>();
            centre.Add(-width - 1, true);
            centre.Add(-width, true);
            centre.Add(-width + 1, true);
            centre.Add(-1, true);
            centre.Add(1, true);
            centre.Add(width - 1, true);
            centre.Add(width, true);
            centre.Add(width + 1, true);
            this.offsetArray[1, 1] = centre;
            var right = new SimpleArray<int>();
            right.Add(-width - 1, true);
            right.Add(-width, true);
            right.Add(-1, true);
            right.Add(width - 1, true);
            right.Add(width, true);
            this.offsetArray[2, 1] = right;
            var bottomLeft = new SimpleArray<int>();
            bottomLeft.Add(-width, true);
            bottomLeft.Add(-width + 1, true);
            bottomLeft.Add(1, true);
            this.offsetArray[0, 2] = bottomLeft;
            var bottom = new SimpleArray<int>();
            bottom.Add(-width - 1, true);
            bottom.Add(-width, true);
            bottom.Add(-width + 1, true);
            bottom.Add(-1, true);
            bottom.Add(1, true);
            this.offsetArray[1, 2] = bottom;
            var bottomRight = new SimpleArray<int>();
            bottomRight.Add(-width - 1, true);
            bottomRight.Add(-width, true);
            bottomRight.Add(-1, true);
            this.offsetArray[2, 2] = bottomRight;
        }

        /// <summary>
        /// Removes hot pixels from an instance of <see cref="IPixelList"/>.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        public void RemoveHotPixels(IPixelList pixels)
        {
            // Runs DoRemoveHotPixels under the performance timer's hot pixel section.
            Performance.App.TimeAction<IPixelList>(
                IxsalinImagePerformanceSections.Image_HotPixelRemove,
                this.DoRemoveHotPixels,
                pixels);
        }

        /// <summary>
        /// The pixel buffer is edited in place through the pointer, which is only used inside the
        /// using block.
        /// </summary>
        private unsafe void DoRemoveHotPixels(IPixelList pixels)
        {
            using (var pPixels = pixels.CreatePixelPointer())
            {
                var sw = Stopwatch.StartNew();

                var pRawArray = pPixels.Pointer;
                var nmrPixel = pixels.NmrPixel;
                sw.Restart();

                var stats = pixels.Stats;
                this.Init(pixels.Width, pixels.Height);

                //// Precompute all the SD values...
                var mean = (float)stats.Mean;
                var sd = (float)stats.SD;
                // A zero SD means a flat image: nothing can stand out and the standardisation
                // below would divide by zero, so the image is left as it is.
                if (sd == 0)
                {
                    return;
                }

                var sdSD = 1.0F / sd;
                sw.Restart();

                for (int iPixel = 0; iPixel < nmrPixel; iPixel++)
                {
                    // Example: mean 1000, SD 50 and raw 1100 give 2.0, which passes the 1.1
                    // threshold.
                    this.sdPixels[iPixel] = sdSD * (pRawArray[iPixel] - mean);
                }

                sw.Restart();

                // Drops the results of any previous run so HotPixels reflects only this image.
                this.hotPixels.Clear(false);
                this.hotNeighbours.Clear();

                //// First the four corner points.
                this.CheckIfHotPixel(0, 0, 0, this.sdPixels[0], this.offsetArray[0, 0]);
                // Corner indices: for width 100 and height 80 (8000 pixels) they are 0, 99, 7900
                // and 7999.
                this.CheckIfHotPixel(this.width - 1, 0, this.width - 1, this.sdPixels[this.width - 1], this.offsetArray[2, 0]);
                this.CheckIfHotPixel(0, this.height - 1, nmrPixel - this.width, this.sdPixels[nmrPixel - this.width], this.offsetArray[0, 2]);
                this.CheckIfHotPixel(this.width - 1, this.height - 1, nmrPixel - 1, this.sdPixels[nmrPixel - 1], this.offsetArray[2, 2]);

                //// Then we can deal with the boundaries
                int lastRowIndex = nmrPixel - this.width;
                int xEnd = this.width - 1;
                // Top and bottom rows without their corners, using the edge offset sets that leave
                // out the missing row.
                for (int x = 1; x < xEnd; x++)
                {
                    this.CheckIfHotPixel(x, 0, x, this.sdPixels[x], this.offsetArray[1, 0]);
                    this.CheckIfHotPixel(x, this.height - 1, lastRowIndex + x, this.sdPixels[lastRowIndex + x], this.offsetArray[1, 2]);
                }

                int iLeft = this.width;
                int iRight = (2 * this.width) - 1;
                // Left and right columns without their corners; iLeft and iRight step down one row
                // at a time from row 1.
                for (int y = 1; y < this.height - 1; y++)
                {
                    this.CheckIfHotPixel(0, y, iLeft, this.sdPixels[iLeft], this.offsetArray[0, 1]);
                    this.CheckIfHotPixel(this.width - 1, y, iRight, this.sdPixels[iRight], this.offsetArray[2, 1]);

                    iLeft += this.width;
                    iRight += this.width;
                }

                int nmrHotPixels = 0;
                var offsets = this.offsetArray[1, 1];
                //// Then finally we can do the rest...
                var yEnd = this.height - 1;
                // Interior pixels share the full eight-neighbour set; i is incremented before use,
                // so it starts at y * width + 1, matching x = 1.
                for (int y = 1; y < yEnd; y++)
                {
                    var i = y * this.width;
                    for (int x = 1; x < xEnd; x++)
                    {
                        i++;
                        var pixelSD = this.sdPixels[i];
                        if (pixelSD >= this.nmrSD)
                        {
                            ++nmrHotPixels;
                            this.CheckIfHotPixel(x, y, i, pixelSD, offsets);
                        }
                    }
                }

                sw.Restart();

                //// Now find the average pixel value for the neighbouring pixels...
                var averageOffset = mean + 0.5F;
                foreach (HotPixel hotPixel in this.hotPixels.SimpleArray)
                {
                    var x = hotPixel.X;
                    var y = hotPixel.Y;
                    var average = hotPixel.AverageNeighbourSD;

                    int i = x + (y * this.width);
                    // AverageNeighbourSD is in standard deviations, so it is scaled by sd and
                    // shifted by the mean; the added 0.5 makes the truncating cast round. Example:
                    // mean 1000, SD 50 and average -0.2 give 990.5, which is stored as 990.
                    pRawArray[i] = (ushort)(averageOffset + (average * sd));
                }

                sw.Restart();
            }
        }

        /// <summary>
        /// Decides whether one pixel is hot and, if so, adds it with the mean of its cooler
        /// neighbours. Three or more hot neighbours reject it at once. With none, the pixel must
        /// sit nmrSD neighbour SDs above the neighbours' mean. With one hot neighbour, that
        /// neighbour may have at most one hot neighbour of its own; with two, each may have at most
        /// two.
        /// </summary>
        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (this.sdPixels[iPixel] < this.nmrSD)
            {
                return;
            }

            var stats = this.FindHotNeighbours(x, y, iPixel, sd, offsets, true);
            if (stats == null)
            {
                return;
            }

            if (this.hotNeighbours.Count == 0)
            {
                // Example: a neighbour mean of 0.1 and SD of 0.2 give a bar of 0.1 + 1.1 * 0.2 =
                // 0.32, so a pixel at 2.0 passes.
                if (sd < stats.Mean + (this.nmrSD * stats.SD))
                {
                    return;
                }

                this.hotPixels.Add(new HotPixel(x, y, this.sdPixels[iPixel], (float)stats.Mean, offsets));
                return;
            }

            //// We can have up to 3 hot pixels (real stars just hot by virtue of their size). Try to check each one to see
            //// how many hot neighbours they have. If there are more then two neighbours just remove the entire thing, it
            //// can't be a star.
            if (this.hotNeighbours.Count == 1)
            {
                // This call replaces hotNeighbours with the neighbour's own hot neighbours, which
                // can include the pixel being checked.
                this.FindHotNeighboursOfNeighbour(this.hotNeighbours[0]);

                if (this.hotNeighbours.Count <= 1)
                {
                    this.hotPixels.Add(new HotPixel(x, y, this.sdPixels[iPixel], (float)stats.Mean, offsets));
                }
            }
            else if (this.hotNeighbours.Count == 2)
            {
                // Both neighbours are copied out first because the next call overwrites
                // hotNeighbours.
                var n1 = this.hotNeighbours[0];
                var n2 = this.hotNeighbours[1];

                this.FindHotNeighboursOfNeighbour(n1);
                if (this.hotNeighbours.Count <= 2)
                {
                    this.FindHotNeighboursOfNeighbour(n2);
                    if (this.hotNeighbours.Count <= 2)
                    {
                        this.hotPixels.Add(new HotPixel(x, y, this.sdPixels[iPixel], (float)stats.Mean, offsets));
                    }
                }
            }
        }

        /// <summary>
        /// Splits a pixel's neighbours into hot ones, above 0.3 times its standardised value, which
        /// go into hotNeighbours, and the rest, whose mean and SD are returned. With stopAfter3 it
        /// returns null as soon as a third hot neighbour is found. Example: for a pixel at 2.0 the
        /// cut is 0.6.
        /// </summary>
        private IStats FindHotNeighbours(int x, int y, int iPixel, float sd, IArray<int> offsets, bool stopAfter3)
        {
            this.hotNeighbours.Clear();
            var threshold = 0.3F * sd;
            var nmrStats = 0;
            foreach (int offset in offsets)
            {
                var iPixel2 = iPixel + offset;
                var sd2 = this.sdPixels[iPixel2];
                if (sd2 > threshold)
                {
                    // The position is recovered from the flat index: for width 100, index 250 is x
                    // 50, y 2.
                    this.hotNeighbours.Add(new HotPixel(iPixel2 % this.width, iPixel2 / this.width, sd2, 0, offsets), true);
                    if (stopAfter3 && this.hotNeighbours.Count > 2)
                    {
                        return null;
                    }

                    continue;
                }

                this.statsSDs[nmrStats++] = sd2;
            }

            var stat = new Stats();
            stat.Set(this.statsSDs, nmrStats);
            return stat;
        }

        /// <summary>
        /// Picks the offset set from where the neighbour lies (first, last or inner column and row)
        /// and reruns FindHotNeighbours around it with the neighbour's own value, without stopping
        /// early. The result is left in hotNeighbours; the returned stats are not used.
        /// </summary>
        private void FindHotNeighboursOfNeighbour(HotPixel hp)
        {
            int xOffsetIndex = 0;
            int yOffsetIndex = 0;
            if (hp.X != 0)
            {
                if (hp.X == this.width - 1)
                {
                    xOffsetIndex = 2;
                }
                else
                {
                    xOffsetIndex = 1;
                }
            }

            if (hp.Y != 0)
            {
                if (hp.Y == this.height - 1)
                {
                    yOffsetIndex = 2;
                }
                else
                {
                    yOffsetIndex = 1;
                }
            }

            var iPixel = (hp.Y * this.width) + hp.X;
            var offsets = this.offsetArray[xOffsetIndex, yOffsetIndex];
            this.FindHotNeighbours(hp.X, hp.Y, iPixel, hp.SD, offsets, false);
        }

        /// <summary>
        /// Mean of the neighbours' standardised values that are at most nmrSD, or 0 when none
        /// qualify.
        /// </summary>
        private double AverageSDOfNeighbours(int x, int y, IArray<int> offsets)
        {
            int iPixel = (y * this.width) + x;
            var nmr = 0.0;
            var tot = 0.0;
            foreach (int offset in offsets)
            {
                var iPixel2 = iPixel + offset;
                if (this.sdPixels[iPixel2] <= this.nmrSD)
                {
                    ++nmr;
                    tot += this.sdPixels[iPixel2];
                }
            }

            if (nmr == 0)
            {
                return 0;
            }

            return tot / nmr;
        }

        /// <summary>
        /// True when any neighbour's raw value exceeds 20000.
        /// </summary>
        private unsafe bool CheckSuperHotPixel(ushort* pRawArray, int x, int y, int iPixel, IArray<int> offsets)
        {
            foreach (int offset in offsets)
            {
                if (pRawArray[iPixel + offset] > 20000)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the hot pixels.
        /// </summary>
        /// <value>The hot pixels.</value>
        public IArray<IHotPixel> HotPixels
        {
            // Returns the live list, which the next RemoveHotPixels call clears and refills.
            get
            {
                return this.hotPixels;
            }
        }

        /// <summary>
        /// Record of a found pixel or neighbour: its position, standardised value, neighbour mean
        /// (0 for neighbours) and the offset set used around it.
        /// </summary>
        private struct HotPixel : IHotPixel
        {
            public HotPixel(int x, int y, float sd, float averageNeighbourSD, IArray<int> offsets)
                : this()
            {
                this.X = x;
                this.Y = y;
                this.SD = sd;
                this.AverageNeighbourSD = averageNeighbourSD;
                this.Offsets = offsets;
            }

            /// <summary>
            /// Gets the position.
            /// </summary>
            /// <value>The position.</value>
            public Point2D Position
            {
                get
                {
                    return new Point2D(this.X, this.Y);
                }
            }

            /// <summary>
            /// Gets the hot pixel value.
            /// </summary>
            /// <value>The value.</value>
            public double Value
            {
                get
                {
                    // This is the standardised value, not the raw pixel value.
                    return this.SD;
                }
            }

            /// <summary>
            /// Gets the x.
            /// </summary>
            /// <value>The x.</value>
            public int X { get; private set; }

            /// <summary>
            /// Gets the y.
            /// </summary>
            /// <value>The y.</value>
            public int Y { get; private set; }

            /// <summary>
            /// Gets the SD.
            /// </summary>
            /// <value>The SD.</value>
            public float SD { get; private set; }

            public float AverageNeighbourSD { get; private set; }

            public IArray<int> Offsets { get; private set; }
        }
    }
}
