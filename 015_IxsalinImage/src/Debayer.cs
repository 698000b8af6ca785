/*
 * Turns a single-chip Bayer mosaic of ushort samples into full-size red, green and blue planes.
 * Perform splits the mosaic into four quarter-size site arrays and lets the hot-pixel remover
 * change them. It then runs three independent jobs in parallel through ThreadPoolHelper; each job
 * places its samples back at full size with SetRawPixel and fills the gaps by averaging
 * neighbours. Red and blue use native row and column passes followed by InterpolateCentres. Green
 * merges its two sites into one checkerboard, then fills the other squares with
 * InterpolateGreenPixelsNormal or InterpolateGreenPixelsReverse, chosen by whether the two Bayer
 * offsets are equal.
 */
using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public partial class Debayer : IDebayer
    {
        private const double OneHalf = 0.5;
        private const double OneQuarter = 0.25;
        private const double OneThird = 1.0/3.0;
        private static readonly DebayerEmpty empty = new DebayerEmpty();
        /// <summary>
        /// Built with null, so the shared Standard instance carries a
        /// HotPixelRemoverColourPreDebayerStandard.
        /// </summary>
        private static readonly Debayer standard = new Debayer(null);
        private readonly IHotPixelRemoverColourPreDebayer hotPixelRemover;

        public static IDebayer Empty
        {
            get { return empty; }
        }

        public static IDebayer Standard
        {
            get { return standard; }
        }

        public Debayer(IHotPixelRemoverColourPreDebayer hotPixelRemover = null)
        {
            // A null argument is replaced with the standard remover, so hotPixelRemover is never
            // null after construction.
            this.hotPixelRemover = hotPixelRemover == null ? new HotPixelRemoverColourPreDebayerStandard() : hotPixelRemover;
        }

        #region IDebayer Members

        /// <summary>
        /// rawPixels is row-major, index row * width + column, and each output is a new array of
        /// width * height. Separation and placement work on width / 2 by height / 2 blocks, so with
        /// an odd size the last column or row is never copied into the site arrays.
        /// </summary>
        public void Perform(ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset,
                            out ushort[] redPixels, out ushort[] greenPixels, out ushort[] bluePixels)
        {
            App.Start(IxsalinImagePerformanceSections.WholeDebayering);
            int newWidth = width / 2;
            int newHeight = height / 2;

            var isolatedRedPixels = new PixelList(newWidth, newHeight);
            var isolatedGreen1Pixels = new PixelList(newWidth, newHeight);
            var isolatedGreen2Pixels = new PixelList(newWidth, newHeight);
            var isolatedBluePixels = new PixelList(newWidth, newHeight);
            // Separation must come first: the hot-pixel step and all three jobs read the site
            // arrays it fills.
            SeparatePixels(rawPixels,
                xBayerOffset,
                yBayerOffset,
                isolatedRedPixels.RawArray,
                isolatedGreen1Pixels.RawArray,
                isolatedGreen2Pixels.RawArray,
                isolatedBluePixels.RawArray,
                width,
                height);

            //nulling out any hot pixels in seperated arrays to prevent smearing
            if (hotPixelRemover != null)
            {
                // Runs after separation and before interpolation, so whatever the remover changes
                // in the site arrays is what gets placed and averaged.
                App.TimeAction(IxsalinImagePerformanceSections.HotPixelRemovalForDebayering, () =>
                {
                    hotPixelRemover.RemoveHotPixels(
                        rawPixels,
                        isolatedRedPixels,
                        isolatedGreen1Pixels,
                        isolatedGreen2Pixels,
                        isolatedBluePixels);
                });
            }




            //do the debayering on multiple cores..............
            var threads = new ThreadPoolHelper(false, false);
            // The jobs share no output: each reads only its own site arrays and allocates its own
            // result, which is what allows them to run concurrently.
            var blueCreator = threads
                .AddCalculation(new CreatePixelsRedBlue(
                    CreateBluePixels,
                    isolatedBluePixels.RawArray,
                    width,
                    height,
                    xBayerOffset,
                    yBayerOffset));
            var redCreator = threads
                .AddCalculation(new CreatePixelsRedBlue(
                    CreateRedPixels,
                    isolatedRedPixels.RawArray,
                    width,
                    height,
                    xBayerOffset,
                    yBayerOffset));
            var greenCreator = threads
                .AddCalculation(new CreatePixelsGreen(
                    CreateGreenPixels,
                    isolatedGreen1Pixels.RawArray,
                    isolatedGreen2Pixels.RawArray,
                    width,
                    height,
                    xBayerOffset,
                    yBayerOffset));
            threads.Run();
            // Result is assigned inside Calculate, so it is only read after Run; before that it is
            // null.
            bluePixels = blueCreator.Result;
            redPixels = redCreator.Result;
            greenPixels = greenCreator.Result;

            App.Stop(IxsalinImagePerformanceSections.WholeDebayering);
        }
        #endregion

        #region single chip colour debayering
        /// <summary>
        /// Chooses which colour array receives each site of the mosaic, then calls the site
        /// splitter below with the arrays in the matching order. With both offsets 0, the even-row
        /// even-column site goes to red, even-row odd-column to green1, odd-row even-column to
        /// green2 and odd-odd to blue. Any non-zero offset takes the branch for 1.
        /// </summary>
        private static void SeparatePixels(
            ushort[] rawPixels,
            int xBayerOffset,
            int yBayerOffset,
            ushort[] isolatedRedPixels,
            ushort[] isolatedGreen1Pixels,
            ushort[] isolatedGreen2Pixels,
            ushort[] isolatedBluePixels,
            int width,
            int height)
        {
            //red 1 = RGGB = channel 0
            //red 2 = GBRG = channel 1
            //red 3 = GRBG = channel 2
            //red 4 = BGGR = channel 3
            if (xBayerOffset == 0)
            {
                if (yBayerOffset == 0)
                {
                    SeparatePixels(
                       rawPixels,
                       isolatedRedPixels,
                       isolatedGreen1Pixels,
                       isolatedGreen2Pixels,
                       isolatedBluePixels,
                       width,
                       height);
                }
                else
                {
                    // Red is taken from odd rows and even columns, and blue from even rows and odd
                    // columns.
                    SeparatePixels(
                       rawPixels,
                       isolatedGreen2Pixels,
                       isolatedBluePixels,
                       isolatedRedPixels,
                       isolatedGreen1Pixels,
                       width,
                       height);
                }
            }
            else
            {
                if (yBayerOffset == 0)
                {
                    // Red is taken from even rows and odd columns, and blue from odd rows and even
                    // columns.
                    SeparatePixels(
                       rawPixels,
                       isolatedGreen1Pixels,
                       isolatedRedPixels,
                       isolatedBluePixels,
                       isolatedGreen2Pixels,
                       width,
                       height);
                }
                else
                {
                    // Red is taken from odd rows and odd columns, and blue from even rows and even
                    // columns.
                    SeparatePixels(
                       rawPixels,
                       isolatedBluePixels,
                       isolatedGreen2Pixels,
                       isolatedGreen1Pixels,
                       isolatedRedPixels,
                       width,
                       height);
                }
            }
        }

        /// <summary>
        /// Extracts the channel 3 pixels and then spreads out to cover red and green positions with zeros
        /// </summary>
        private static ushort[] CreateBluePixels(ushort[] rawBluePixels, int width, int height, int xBayerOffset, int yBayerOffset)
        {
            // Starts zeroed: SetRawPixel fills one cell in four, and the interpolation passes fill
            // the rest.
            var result = new ushort[width * height];

            // With both offsets 0, both flags are true and SetRawPixel puts blue on odd rows and
            // odd columns; with both offsets 1 it goes to even rows and even columns.
            bool rowIsOdd = xBayerOffset == 0;
            bool columnIsOdd = yBayerOffset == 0;
            SetRawPixel(result, rawBluePixels, rowIsOdd, columnIsOdd, width, height);
            InterpolateBluePixels(result, width, height, rowIsOdd, columnIsOdd);
            return result;
        }

        /// <summary>
        /// Extracts the channel 0 pixels and then spreads out to cover red and green positions with zeros
        /// </summary>
        private static ushort[] CreateRedPixels(ushort[] rawRedPixels, int width, int height, int xBayerOffset, int yBayerOffset)
        {
            var result = new ushort[width * height];

            // This is the opposite test from blue, so with both offsets 0 red lands on even rows
            // and even columns.
            bool rowIsOdd = xBayerOffset == 1;
            bool columnIsOdd = yBayerOffset == 1;
            SetRawPixel(result, rawRedPixels, rowIsOdd, columnIsOdd, width, height);
            InterpolateRedPixels(result, width, height, rowIsOdd, columnIsOdd);
            return result;
        }

        /// <summary>
        /// Both green sites are written into one plane, which then holds a checkerboard of samples
        /// before the gaps are filled.
        /// </summary>
        private static ushort[] CreateGreenPixels(ushort[] rawGreen1Pixels, ushort[] rawGreen2Pixels, int width, int height, int xBayerOffset, int yBayerOffset)
        {
            var result = new ushort[width * height];

            // With equal offsets the two sites land on cells whose row plus column is odd; for 0,0
            // green1 goes to even rows and odd columns and green2 to odd rows and even columns.
            // With unequal offsets they land where row plus column is even.
            bool green1RowIsOdd = xBayerOffset == 1;
            bool green1ColumnIsOdd = yBayerOffset == 0;
            bool green2RowIsOdd = xBayerOffset == 0;
            bool green2ColumnIsOdd = yBayerOffset == 1;
            SetRawPixel(result, rawGreen1Pixels, green1RowIsOdd, green1ColumnIsOdd, width, height);
            SetRawPixel(result, rawGreen2Pixels, green2RowIsOdd, green2ColumnIsOdd, width, height);
            // Equal offsets leave the even-sum cells empty, which the Normal walk fills starting
            // at index 0; otherwise the Reverse walk fills the odd-sum cells starting at index 1.
            if (xBayerOffset == yBayerOffset)
            {
                InterpolateGreenPixelsNormal(result, rawGreen1Pixels, rawGreen2Pixels, width, height);
            }
            else
            {
                InterpolateGreenPixelsReverse(result, rawGreen1Pixels, rawGreen2Pixels, width, height);
            }
            return result;
        }

        /// <summary>
        /// Adapts a red or blue creator to ICalculation. The constructor captures the arguments,
        /// Calculate calls the function once and keeps its array, and Result returns that array.
        /// </summary>
        private class CreatePixelsRedBlue : ICalculation
        {
            private readonly Func<ushort[], int, int, int, int, ushort[]> function;
            private readonly ushort[] rawPixels;
            private readonly int width;
            private readonly int height;
            private readonly int xBayerOffset;
            private readonly int yBayerOffset;
            private ushort[] result;

            public CreatePixelsRedBlue(
                Func<ushort[], int, int, int, int, ushort[]> function,
                ushort[] rawPixels,
                int width,
                int height,
                int xBayerOffset,
                int yBayerOffset)
            {
                this.function = function;
                this.rawPixels = rawPixels;
                this.width = width;
                this.height = height;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
            }
 
            public void Calculate()
            {
                result = function(
                    rawPixels,
                    width,
                    height,
                    xBayerOffset,
                    yBayerOffset);
            }

            public ushort[] Result
            {
                get { return result; }
            }
        }

        /// <summary>
        /// Same adapter as CreatePixelsRedBlue, for the two-site green creator.
        /// </summary>
        private class CreatePixelsGreen : ICalculation
        {
            private readonly Func<ushort[], ushort[], int, int, int, int, ushort[]> function;
            private readonly ushort[] rawPixels1;
            private readonly ushort[] rawPixels2;
            private readonly int width;
            private readonly int height;
            private readonly int xBayerOffset;
            private readonly int yBayerOffset;
            private ushort[] result;

            public CreatePixelsGreen(
                Func<ushort[], ushort[], int, int, int, int, ushort[]> function,
                ushort[] rawPixels1,
                ushort[] rawPixels2,
                int width,
                int height,
                int xBayerOffset,
                int yBayerOffset)
            {
                this.function = function;
                this.rawPixels1 = rawPixels1;
                this.rawPixels2 = rawPixels2;
                this.width = width;
                this.height = height;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
            }

            public void Calculate()
            {
                result = function(
                    rawPixels1,
                    rawPixels2,
                    width,
                    height,
                    xBayerOffset,
                    yBayerOffset);
            }

            public ushort[] Result
            {
                get { return result; }
            }
        }

        #region green pixels
        /// <summary>
        /// Walks the empty checkerboard cells in raster order using five cursors that keep fixed
        /// offsets from currentPosition: topPixelPosition at -1, rightPixelPosition at +1,
        /// bottomPixelPosition at -width and leftPixelPosition at +width. Each step moves all five
        /// by 2. At each row change they shift by one, so rows alternate between starting on column
        /// 1 and column 0. Interior cells take a quarter of four neighbours, edge cells a third of
        /// three, and corners a half of two.
        /// </summary>
        private static void InterpolateGreenPixelsNormal(ushort[] result, ushort[] rawGreen1, ushort[] rawGreen2, int width, int height)
        {

            int currentPosition = 0;
            int topPixelPosition = -1;
            int rightPixelPosition = 1;
            int bottomPixelPosition = -width;
            int leftPixelPosition = width;

            // Per row, the number of gaps other than the one at an edge that is handled
            // separately; height - 2 counts the rows between the first and the last.
            int halfContiguousRowPixelCount = width / 2 - 1;
            int endContiguousColumnPixelCount = height - 2;

            // Worked 4x4 example: index 0 takes half of 1 and 4, and 2 takes a third of 1, 3 and
            // 6. In row 1, 5 uses all four neighbours and 7 uses 6, 3 and 11. In row 2, 8 uses 4,
            // 9 and 12, and 10 uses four. In the last row, 13 uses 12, 14 and 9, and 15 takes half
            // of 14 and 11.
            result[0] = (ushort)(OneHalf * (result[rightPixelPosition] + result[leftPixelPosition]));
            currentPosition += 2;
            topPixelPosition += 2;
            rightPixelPosition += 2;
            bottomPixelPosition += 2;
            leftPixelPosition += 2;

            for (int i = 0; i < halfContiguousRowPixelCount; i++)
            {
                // Sums are computed in int, so four values of 65535 cannot overflow, and the
                // scaled result fits a ushort. The cast truncates: 10, 11 and 11 give 32 / 3 =
                // 10.67, stored as 10.
                result[currentPosition] = (ushort)(OneThird * (result[topPixelPosition] + result[rightPixelPosition] + result[leftPixelPosition]));
                currentPosition += 2;
                topPixelPosition += 2;
                rightPixelPosition += 2;
                bottomPixelPosition += 2;
                leftPixelPosition += 2;
            }

            for (int j = 0; j < endContiguousColumnPixelCount; j++)
            {


                // Even j moves the cursors from column 0 of the new row to column 1. Odd j moves
                // them from column 1 back to column 0, where the left-edge cell is averaged before
                // the interior loop.
                if (j % 2 == 1)
                {
                    currentPosition--;
                    topPixelPosition--;
                    rightPixelPosition--;
                    bottomPixelPosition--;
                    leftPixelPosition--;
                }
                else
                {
                    currentPosition++;
                    topPixelPosition++;
                    rightPixelPosition++;
                    bottomPixelPosition++;
                    leftPixelPosition++;
                }


                if (j % 2 == 1)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[bottomPixelPosition] + result[rightPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }

                for (int i = 0; i < halfContiguousRowPixelCount; i++)
                {
                    result[currentPosition] = (ushort)(OneQuarter * (result[bottomPixelPosition] + result[rightPixelPosition] + result[topPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }

                // On rows that start at column 1, the last gap is in column width-1; its +1
                // neighbour would be on the next row, so it is left out.
                if (j % 2 == 0)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[bottomPixelPosition] + result[topPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }
            }




            // The last row starts on column 1 when the number of middle rows is even and on column
            // 0 when it is odd.
            if (endContiguousColumnPixelCount % 2 == 1)
            {
                currentPosition--;
                topPixelPosition--;
                rightPixelPosition--;
                bottomPixelPosition--;
                leftPixelPosition--;
            }
            else
            {
                currentPosition++;
                topPixelPosition++;
                rightPixelPosition++;
                bottomPixelPosition++;
                leftPixelPosition++;
            }

            for (int i = 0; i < halfContiguousRowPixelCount; i++)
            {
                result[currentPosition] = (ushort)(OneThird * (result[topPixelPosition] + result[rightPixelPosition] + result[bottomPixelPosition]));
                currentPosition += 2;
                topPixelPosition += 2;
                rightPixelPosition += 2;
                bottomPixelPosition += 2;
                leftPixelPosition += 2;
            }

            //do last point
            result[currentPosition] = (ushort)(OneHalf * (result[topPixelPosition] + result[bottomPixelPosition]));
        }

        /// <summary>
        /// Fills the other checkerboard with the same cursor offsets, starting at index 1, so the
        /// first row ends with a two-neighbour corner at width-1 and, for even heights, the last
        /// row begins with one at column 0. oddColumn plays the part of j % 2 in tracking which
        /// column each row starts on.
        /// </summary>
        private static void InterpolateGreenPixelsReverse(ushort[] result, ushort[] rawGreen1, ushort[] rawGreen2, int width, int height)
        {
            int currentPosition = 1;
            int topPixelPosition = 0;
            int rightPixelPosition = 2;
            int bottomPixelPosition = -width + 1;
            int leftPixelPosition = width + 1;

            int halfContiguousRowPixelCount = width / 2 - 1;
            int endContiguousColumnPixelCount = height - 2;

            // Worked 4x4 example: 1 from 0, 2 and 5; 3 from 2 and 7; 4 from 0, 5 and 8; 6 and 9
            // from four; 11 from 7, 10 and 15; 12 from 13 and 8; 14 from 13, 15 and 10.
            for (int i = 0; i < halfContiguousRowPixelCount; i++)
            {
                result[currentPosition] = (ushort)(OneThird * (result[topPixelPosition] + result[rightPixelPosition] + result[leftPixelPosition]));
                currentPosition += 2;
                topPixelPosition += 2;
                rightPixelPosition += 2;
                bottomPixelPosition += 2;
                leftPixelPosition += 2;
            }
            result[currentPosition] = (ushort)(OneHalf * (result[topPixelPosition] + result[leftPixelPosition]));
            currentPosition += 2;
            topPixelPosition += 2;
            rightPixelPosition += 2;
            bottomPixelPosition += 2;
            leftPixelPosition += 2;

            // Starts true, so the first toggle moves row 1 to column 0, where the left-edge cell
            // is filled before the interior loop.
            bool oddColumn = true;
            for (int j = 0; j < endContiguousColumnPixelCount; j++)
            {
                if (oddColumn)
                {
                    currentPosition--;
                    topPixelPosition--;
                    rightPixelPosition--;
                    bottomPixelPosition--;
                    leftPixelPosition--;
                }
                else
                {
                    currentPosition++;
                    topPixelPosition++;
                    rightPixelPosition++;
                    bottomPixelPosition++;
                    leftPixelPosition++;
                }
                oddColumn = !oddColumn;

                if (!oddColumn)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[bottomPixelPosition] + result[rightPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }

                for (int i = 0; i < halfContiguousRowPixelCount; i++)
                {
                    result[currentPosition] = (ushort)(OneQuarter * (result[bottomPixelPosition] + result[rightPixelPosition] + result[topPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }

                // After the toggle, true means this row started on column 1, so it ends with the
                // right-edge cell in column width-1.
                if (oddColumn)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[bottomPixelPosition] + result[topPixelPosition] + result[leftPixelPosition]));
                    currentPosition += 2;
                    topPixelPosition += 2;
                    rightPixelPosition += 2;
                    bottomPixelPosition += 2;
                    leftPixelPosition += 2;
                }
            }




            // oddColumn still holds the state from the last pass, and when it is true the final
            // row starts on column 0.
            if (oddColumn)
            {
                currentPosition--;
                topPixelPosition--;
                rightPixelPosition--;
                bottomPixelPosition--;
                leftPixelPosition--;
            }
            else
            {
                currentPosition++;
                topPixelPosition++;
                rightPixelPosition++;
                bottomPixelPosition++;
                leftPixelPosition++;
            }

            // For even heights this is the bottom-left corner: half of the cell to its right and
            // the one above.
            result[currentPosition] = (ushort)(OneHalf * (result[rightPixelPosition] + result[bottomPixelPosition]));
            currentPosition += 2;
            topPixelPosition += 2;
            rightPixelPosition += 2;
            bottomPixelPosition += 2;
            leftPixelPosition += 2;

            for (int i = 0; i < halfContiguousRowPixelCount; i++)
            {
                result[currentPosition] = (ushort)(OneThird * (result[topPixelPosition] + result[rightPixelPosition] + result[bottomPixelPosition]));
                currentPosition += 2;
                topPixelPosition += 2;
                rightPixelPosition += 2;
                bottomPixelPosition += 2;
                leftPixelPosition += 2;
            }

        }
        #endregion
        #region red/blue pixels
        /// <summary>
        /// Order matters: InterpolateCentres reads the cells at ±1 and ±width around each target,
        /// and none of these is a sample site, so its output depends on what the row and column
        /// passes wrote there first.
        /// </summary>
        private static void InterpolateBluePixels(ushort[] result, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(result, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(result, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(result, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Same three passes as blue; only the placement chosen in CreateRedPixels differs.
        /// </summary>
        private static void InterpolateRedPixels(ushort[] result, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(result, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(result, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(result, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Fills the cells whose row and column parity both differ from the samples, one per 2x2
        /// block, stepping 2 along a row and then a full row pair down. When the samples are on odd
        /// rows, target row 0 has no row above and is done first with three neighbours. When they
        /// are on even rows, the last row has none below and is done last. Edge columns likewise
        /// drop the missing side, and corners use two neighbours.
        /// </summary>
        private static void InterpolateCentres(ushort[] result, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            // Worked 4x4 example with both flags true: 0 takes half of 1 and 4, and 2 takes a
            // third of 1, 3 and 6. The cursors then jump to 8, which takes a third of 9, 4 and 12,
            // and 10 takes a quarter of 9, 11, 6 and 14.
            int currentPosition = columnIsOdd ? 0 : 1;
            if (!rowIsOdd) currentPosition += width;
            int endContiguousRowPosition = width - 2;
            int endContiguousColumnPosition = height - 2;
            int leftPixelPosition = currentPosition - 1;
            int rightPixelPosition = currentPosition + 1;
            int topPixelPosition = currentPosition - width;
            int bottomPixelPosition = currentPosition + width;

            if (rowIsOdd)
            {
                if (columnIsOdd)
                {
                    result[currentPosition] = (ushort)(OneHalf * (result[rightPixelPosition] + result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }

                for (int i = 0; i < endContiguousRowPosition; i += 2)
                {
                    result[currentPosition] =
                        (ushort)(OneThird * (result[leftPixelPosition] + result[rightPixelPosition] + result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }

                if (!columnIsOdd)
                {
                    result[currentPosition] = (ushort)(OneHalf * (result[leftPixelPosition] + result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }

                // The row's last step already left the cursors at start + width, so adding width
                // puts them two rows down at the start column.
                leftPixelPosition += width;
                rightPixelPosition += width;
                topPixelPosition += width;
                bottomPixelPosition += width;
                currentPosition += width;
            }

            // For even heights this runs (height - 2) / 2 times, once per target row that has rows
            // both above and below.
            for (int j = 0; j < endContiguousColumnPosition; j += 2)
            {
                if (columnIsOdd)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[rightPixelPosition] + result[topPixelPosition] + result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
                for (int i = 0; i < endContiguousRowPosition; i += 2)
                {
                    result[currentPosition] = (ushort)(OneQuarter *
                                                       (result[leftPixelPosition] + result[rightPixelPosition] + result[topPixelPosition] +
                                                        result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
                if (!columnIsOdd)
                {
                    result[currentPosition] =
                        (ushort)(OneThird * (result[leftPixelPosition] + result[topPixelPosition] + result[bottomPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
                leftPixelPosition += width;
                rightPixelPosition += width;
                topPixelPosition += width;
                bottomPixelPosition += width;
                currentPosition += width;
            }

            // With samples on even rows, the targets include the last row, which has no row below,
            // so only the row above is used.
            if (!rowIsOdd)
            {
                if (columnIsOdd)
                {
                    result[currentPosition] = (ushort)(OneHalf * (result[rightPixelPosition] + result[topPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
                for (int i = 0; i < endContiguousRowPosition; i += 2)
                {
                    result[currentPosition] = (ushort)(OneThird * (result[leftPixelPosition] + result[rightPixelPosition] + result[topPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
                if (!columnIsOdd)
                {
                    result[currentPosition] = (ushort)(OneHalf * (result[leftPixelPosition] + result[topPixelPosition]));
                    leftPixelPosition += 2;
                    rightPixelPosition += 2;
                    topPixelPosition += 2;
                    bottomPixelPosition += 2;
                    currentPosition += 2;
                }
            }
        }
        #endregion
        #endregion
    
        #region separation and placement
        /// <summary>
        /// Splits the mosaic into its four sites: x even/y even, x odd/y even, x even/y odd, x odd/y odd.
        /// </summary>
        private static void SeparatePixels(ushort[] rawPixels, ushort[] pixels00, ushort[] pixels10, ushort[] pixels01, ushort[] pixels11, int width, int height)
        {
            // For width 4, block row 0 reads index 0 into pixels00, 1 into pixels10, 4 into
            // pixels01 and 5 into pixels11, all at target 0; the next column reads 2, 3, 6 and 7
            // into target 1.
            int halfWidth = width / 2;
            for (int row = 0; row < height / 2; row++)
            {
                int even = 2 * row * width;
                int odd = even + width;
                int target = row * halfWidth;
                for (int column = 0; column < halfWidth; column++)
                {
                    pixels00[target] = rawPixels[even + 2 * column];
                    pixels10[target] = rawPixels[even + 2 * column + 1];
                    pixels01[target] = rawPixels[odd + 2 * column];
                    pixels11[target] = rawPixels[odd + 2 * column + 1];
                    target++;
                }
            }
        }

        /// <summary>
        /// Puts one site's pixels back at their places in the full-size result.
        /// </summary>
        private static void SetRawPixel(ushort[] result, ushort[] rawPixels, bool isOddRow, bool isOddColumn, int width, int height)
        {
            // Site value row * halfWidth + column goes to full-size row 2 * row, plus 1 if
            // isOddRow, and column 2 * column, plus 1 if isOddColumn. For width 4 with only
            // isOddRow set, values 0 and 1 land at 4 and 6, and 2 and 3 at 12 and 14. Other cells
            // are untouched, which lets CreateGreenPixels call this twice on one array.
            int halfWidth = width / 2;
            for (int row = 0; row < height / 2; row++)
            {
                int target = (2 * row + (isOddRow ? 1 : 0)) * width + (isOddColumn ? 1 : 0);
                int source = row * halfWidth;
                for (int column = 0; column < halfWidth; column++)
                {
                    result[target + 2 * column] = rawPixels[source + column];
                }
            }
        }

        /// <summary>
        /// fixed pins result so the garbage collector cannot move it while the native routine holds
        /// the pointer, which is valid only inside the block. The routine receives only the pointer
        /// and sizes, so anything it produces is written into result itself.
        /// </summary>
        private static unsafe void InterpolateRows(ushort[] result, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            fixed (ushort* pointer = result)
            {
                RenbeLorWrapper.IxsalinFastDebayerInterpolateRows(pointer, width, height, rowIsOdd, columnIsOdd);
            }
        }

        /// <summary>
        /// Same pinning as InterpolateRows, for the column pass.
        /// </summary>
        private static unsafe void InterpolateColumns(ushort[] result, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            fixed (ushort* pointer = result)
            {
                RenbeLorWrapper.IxsalinFastDebayerInterpolateColumns(pointer, width, height, rowIsOdd, columnIsOdd);
            }
        }
        #endregion
    }
}
