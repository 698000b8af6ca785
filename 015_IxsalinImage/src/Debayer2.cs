/*
 * Turns a raw Bayer mosaic into three full-size colour planes. CreateImage trims the frame to an
 * even width and height and splits the mosaic into four quarter-size planes, one red, two green
 * and one blue, using the Bayer offsets. It then lets the hot pixel remover work on those planes
 * and runs three independent calculations through a thread pool. Red and blue are placed back at
 * their sites and filled by row, column and centre passes; green is placed back and filled by one
 * of two checkerboard walks. The quarter-size planes are instance fields that every call reuses.
 */
using System;
using System.Diagnostics;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public partial class Debayer2 : IDebayer2
    {
        /// <summary>
        /// Interpolations multiply by this instead of dividing, and the product is cast to ushort,
        /// which truncates: a neighbour sum of 5 gives 1.
        /// </summary>
        const double OneThird = 1d / 3d;

        /// <summary>
        /// Never null once constructed, because the constructor substitutes the standard remover
        /// when none is given.
        /// </summary>
        private IHotPixelRemoverColourPreDebayer hotPixelRemover;

        /// <summary>
        /// Quarter-size planes, one for each site of the 2x2 cell. SeparatePixels fills them and
        /// their raw arrays are handed to the channel calculations. They are created once and sized
        /// by SetPixels on each CreateImage call.
        /// </summary>
        PixelList isolatedRedPixels;
        PixelList isolatedGreen1Pixels;
        PixelList isolatedGreen2Pixels;
        PixelList isolatedBluePixels;

        /// <summary>
        /// Passing null, the default, gives the standard pre-debayer hot pixel remover.
        /// </summary>
        public Debayer2(
            IHotPixelRemoverColourPreDebayer hotPixelRemover = null
        )
        {
            if (null != hotPixelRemover)
            {
                this.hotPixelRemover = hotPixelRemover;
            }
            else
            {
                this.hotPixelRemover = new HotPixelRemoverColourPreDebayerStandard();
            }

            this.isolatedRedPixels = new PixelList();
            this.isolatedGreen1Pixels = new PixelList();
            this.isolatedGreen2Pixels = new PixelList();
            this.isolatedBluePixels = new PixelList();
        }

        /// <summary>
        /// Red, green and blue are caller-owned editors that are sized here and written in place;
        /// the same three editors are passed to the returned image.
        /// </summary>
        public IColourImage CreateImage(IImageDetails details, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            App.Start(IxsalinImagePerformanceSections.DebayerCreateImage);
            var stopwatch = Stopwatch.StartNew();
            int rawWidth = details.Width;
            int rawHeight = details.Height;

            int xBayerOffset = details.XBayerOffset;
            int yBayerOffset = details.YBayerOffset;

            // Integer halving drops an odd last row or column: a 5x3 raw frame gives a 4x2 working
            // frame.
            int width = 2 * (rawWidth / 2);
            int height = 2 * (rawHeight / 2);

            // Only an odd width needs a flag, because separation must still step over the extra
            // column to reach the next raw row. An odd height's last row lies below every row that
            // is read, so it is never visited.
            bool hasExtraColumn = ((rawWidth % 2) == 1);

            // Each isolated plane holds one pixel per 2x2 cell, so a 4x2 frame gives 2x1 planes.
            var isolatedPixelCountWidth = width / 2;
            var isolatedPixelCountHeight = height / 2;

            /* *** Set up */
            red.SetPixels(width, height);
            green.SetPixels(width, height);
            blue.SetPixels(width, height);

            // The four planes always share one size, because SeparatePixels and SetRawPixel index
            // them all with the same halfWidth stride.
            isolatedRedPixels.SetPixels(isolatedPixelCountWidth, isolatedPixelCountHeight);
            isolatedGreen1Pixels.SetPixels(isolatedPixelCountWidth, isolatedPixelCountHeight);
            isolatedGreen2Pixels.SetPixels(isolatedPixelCountWidth, isolatedPixelCountHeight);
            isolatedBluePixels.SetPixels(isolatedPixelCountWidth, isolatedPixelCountHeight);

            var setupTime = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();

            /* *** Seperate the original pixels into their colour channels */
            using (var pointer = pixels.CreatePixelPointer())
            {
                // The raw pixel pointer is needed only for separation, so it is disposed right
                // after.
                SeparatePixels(pointer,
                               xBayerOffset, yBayerOffset,
                               isolatedRedPixels.RawArray,
                               isolatedGreen1Pixels.RawArray,
                               isolatedGreen2Pixels.RawArray,
                               isolatedBluePixels.RawArray,
                               width,
                               height,
                               hasExtraColumn);
            }

            var separationTime = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();

            if (null != hotPixelRemover)
            {
                // Runs after separation and before any interpolation, so whatever the remover
                // leaves in the isolated planes is what gets placed and interpolated. It also
                // receives the raw pixel list and the extra-column flag.
                App.TimeAction(IxsalinImagePerformanceSections.DebayerRemoveHotPixels, () =>
                {
                                   hotPixelRemover.RemoveHotPixels(
                                       pixels,
                                       isolatedRedPixels,
                                       isolatedGreen1Pixels,
                                       isolatedGreen2Pixels,
                                       isolatedBluePixels,
                                       hasExtraColumn
                                   );
                });
            }

            var hotPixelTime = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();

            /* *** We can now work with each array independenlty - so multi-thread this bit */
            var pool = new ThreadPoolHelper(true, false);

            /* *** Make modifications to the blue and red pixels */

            pool.AddCalculation(
                new CreatePixelsRedBlue(CreateBluePixels,
                                isolatedBluePixels.RawArray,
                                width,
                                height,
                                xBayerOffset,
                                yBayerOffset,
                                blue)
            );
            // Each calculation wraps one channel method together with its input plane or planes
            // and the output editor it writes. Red and blue share one wrapper type because each
            // takes a single plane.
            pool.AddCalculation(
                new CreatePixelsRedBlue(CreateRedPixels,
                                isolatedRedPixels.RawArray,
                                width,
                                height,
                                xBayerOffset,
                                yBayerOffset,
                                red)
            );

            /* *** Make modifications to the two green pixel arras */
            pool.AddCalculation(
                new CreatePixelsGreen(CreateGreenPixels,
                                isolatedGreen1Pixels.RawArray,
                                isolatedGreen2Pixels.RawArray,
                                width,
                                height,
                                xBayerOffset,
                                yBayerOffset,
                                green)
            );

            // The three calculations read different isolated planes and write different editors,
            // so no output buffer is shared between them. Run is called only once all three have
            // been added.
            pool.Run();

            var calcTime = stopwatch.ElapsedMilliseconds;
            stopwatch.Restart();

            App.Stop(IxsalinImagePerformanceSections.DebayerCreateImage);
            // The new details copy the input details but carry the trimmed even size, which
            // matches the size the three editors were given.
            return new ColourImage(
                new ImageDetails(details)
                {
                    Width = width,
                    Height = height
                },
                red, green, blue
            );
        }

        /// <summary>
        /// Adapts CreateBluePixels or CreateRedPixels to ICalculation by storing every argument
        /// until Calculate is called.
        /// </summary>
        class CreatePixelsRedBlue : ICalculation
        {
            Action<ushort[], int, int, int, int, IPixelListEditor> action;

            ushort[] rawPixels;

            int width, height;
            int xBayerOffset, yBayerOffset;
            IPixelListEditor result;

            public CreatePixelsRedBlue(Action<ushort[], int, int, int, int, IPixelListEditor> action,
                ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset,
                IPixelListEditor result)
            {
                this.action = action;

                this.rawPixels = rawPixels;

                this.width = width;
                this.height = height;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            public void Calculate()
            {
                // Calls the stored channel method; its result is written into the stored editor
                // rather than returned.
                this.action(rawPixels, width, height, xBayerOffset, yBayerOffset, result);
            }

            /// <summary>
            /// Returns the same editor that was passed in, which Calculate fills in place.
            /// </summary>
            public IPixelListEditor Result
            {
                get
                {
                    return this.result;
                }
            }
        }

        /// <summary>
        /// Green counterpart of CreatePixelsRedBlue. It carries both green planes because
        /// CreateGreenPixels places both before interpolating.
        /// </summary>
        class CreatePixelsGreen : ICalculation
        {
            Action<ushort[], ushort[], int, int, int, int, IPixelListEditor> action;

            ushort[] rawPixels1;
            ushort[] rawPixels2;

            int width, height;
            int xBayerOffset, yBayerOffset;
            IPixelListEditor result;

            public CreatePixelsGreen(Action<ushort[], ushort[], int, int, int, int, IPixelListEditor> action,
                ushort[] rawPixels1, ushort[] rawPixels2, int width, int height, int xBayerOffset, int yBayerOffset,
                IPixelListEditor result)
            {
                this.action = action;

                this.rawPixels1 = rawPixels1;
                this.rawPixels2 = rawPixels2;

                this.width = width;
                this.height = height;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            public void Calculate()
            {
                this.action(rawPixels1, rawPixels2, width, height, xBayerOffset, yBayerOffset, result);
            }

            /// <summary>
            /// Unlike the red and blue wrapper, this exposes the editor's raw array rather than the
            /// editor.
            /// </summary>
            public ushort[] Result
            {
                get
                {
                    return result.RawArray;
                }
            }
        }

        /// <summary>
        /// Chooses which isolated plane receives each of the four 2x2 sites. In every branch red
        /// comes from the site whose x parity is xBayerOffset and whose y parity is yBayerOffset,
        /// and blue from the diagonally opposite site. Green1 comes from red's row and green2 from
        /// red's column.
        /// </summary>
        private static void SeparatePixels(IUShortPointer pointer,
             int xBayerOffset, int yBayerOffset,
             ushort[] isolatedRedPixels, ushort[] isolatedGreen1Pixels, ushort[] isolatedGreen2Pixels, ushort[] isolatedBluePixels,
             int width, int height,
             bool hasExtraColumn)

        {
            // ----------------------------------------
            // ORIGINAL PIXEL MAP
            // ----------------------------------------
            //
            // RGGB
            //
            // . . R  . . R  .
            // . G .  . G .  .
            // B . B  . . B  .
            // <-----w----->
            //
            // GRBG
            //
            // . R . G . G .
            // G . G . R . G
            // . G . B . B
            // B . B . G . R
            // <---w-->
            // <h>
            //
            //
            // R G B and G are isolated to:
            //
            // . . R .
            //   
            // . G . .
            //
            // . . . B
            //
            // . G . .
            // <w/2>
            //
            //
            // ------------------------------------------


            if (xBayerOffset == 0)
            {
                // With both offsets 0 the top-left site is red, its right neighbour green1, the
                // site below it green2 and the diagonal blue. With yBayerOffset 1 the top row
                // reads green2 then blue, and the second row reads red then green1.
                if (yBayerOffset == 0)
                {
                    // RGGB PATTERN
                    // XY GOOD
                    SeparatePixels(pointer, isolatedRedPixels, isolatedGreen1Pixels, isolatedGreen2Pixels, isolatedBluePixels, width, height, hasExtraColumn);
                }
                else
                {
                    // GRBG
                    // YX GOOD
                    SeparatePixels(pointer, isolatedGreen2Pixels, isolatedBluePixels, isolatedRedPixels, isolatedGreen1Pixels, width, height, hasExtraColumn);
                }
            }
            else
            {
                // With xBayerOffset 1 and yBayerOffset 0 the top row reads green1 then red, and
                // the second row reads blue then green2. With both offsets 1 the top row reads
                // blue then green2, and the second row reads green1 then red.
                if (yBayerOffset == 0)
                {
                    // YX GOOD
                    SeparatePixels(pointer, isolatedGreen1Pixels, isolatedRedPixels, isolatedBluePixels, isolatedGreen2Pixels, width, height, hasExtraColumn);
                }
                else
                {
                    // XY GOOD
                    SeparatePixels(pointer, isolatedBluePixels, isolatedGreen2Pixels, isolatedGreen1Pixels, isolatedRedPixels, width, height, hasExtraColumn);
                }
            }
        }

        #region == Blue Pixels ==
        /// <summary>
        /// Places the blue samples into the full-size blue editor, then fills every other pixel
        /// with the row, column and centre passes. The pointer stays open for both steps.
        /// </summary>
        private static void CreateBluePixels(ushort[] rawBluePixels, int width, int height, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var resultPointer = result.CreatePixelPointer())
            {
                //
                // HORIZONTAL PIXEL ALIGNMENT (ROW)
                // RGGB -> BGGR
                // GRBG -> GBRG
                //
                //
                // VERTICAL PIXEL ALIGNMENT (COL)
                // RGGB -> BGGR
                // GRBG -> GBRG

                bool rowIsOdd = (xBayerOffset == 0);
                // Each flag is true only when its offset is 0. rowIsOdd comes from xBayerOffset
                // and columnIsOdd from yBayerOffset, and SetRawPixel takes the first as the row
                // parity of the samples. So with both offsets 0, blue lands on odd rows and odd
                // columns, the bottom-right of each 2x2 cell.
                bool columnIsOdd = (yBayerOffset == 0);

                // Writes one pixel in four. The rest of the editor is left for the interpolation
                // that follows.
                SetRawPixel(resultPointer, rawBluePixels, rowIsOdd, columnIsOdd, width, height);
                InterpolateBluePixels(resultPointer, width, height, rowIsOdd, columnIsOdd);
            }
        }
        #endregion

        #region == Red Pixels ==
        /// <summary>
        /// Same steps as CreateBluePixels, but the parity flags are true when the offset is 1. With
        /// both offsets 0, red lands on even rows and even columns, the top-left of each 2x2 cell.
        /// </summary>
        private static void CreateRedPixels(ushort[] rawRedPixels, int width, int height, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var resultPointer = result.CreatePixelPointer())
            {
                //
                // HORIZONTAL PIXEL ALIGNMENT (ROW)
                // RGGB -> -RGG
                // GRBG -> R-G-
                //
                //
                // VERTICAL PIXEL ALIGNMENT (COL)
                // RGGB -> -G-B
                // GRBG -> RG-G-B

                bool rowIsOdd = (xBayerOffset == 1);
                bool columnIsOdd = (yBayerOffset == 1);

                SetRawPixel(resultPointer, rawRedPixels, rowIsOdd, columnIsOdd, width, height);
                InterpolateRedPixels(resultPointer, width, height, rowIsOdd, columnIsOdd);
            }
        }

        #endregion

        #region == Green Pixels ==

        /// <summary>
        /// Writes both green planes into one editor, which gives a checkerboard of known greens,
        /// then fills the other half of the pixels in place.
        /// </summary>
        private static void CreateGreenPixels(ushort[] rawGreen1Pixels, ushort[] rawGreen2Pixels, int width, int height, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var resultPointer = result.CreatePixelPointer())
            {
                // Each green takes its row parity from xBayerOffset and its column parity from
                // yBayerOffset, and the two greens always take opposite values of both. Together
                // they cover exactly the pixels whose row plus column has one parity: odd when the
                // offsets are equal, even when they differ.
                bool green1IsRow = (xBayerOffset == 1);
                bool green1IsCol = (yBayerOffset == 0);
                bool green2IsRow = (xBayerOffset == 0);
                bool green2IsCol = (yBayerOffset == 1);

                SetRawPixel(resultPointer, rawGreen1Pixels, green1IsRow, green1IsCol, width, height);
                SetRawPixel(resultPointer, rawGreen2Pixels, green2IsRow, green2IsCol, width, height);

                // Equal offsets leave the top-left pixel without a green sample, which is the
                // layout the Normal walk expects. Otherwise the top-left pixel is green and the
                // Reverse walk starts one pixel to the right.
                if (xBayerOffset == yBayerOffset)
                {
                    InterpolateGreenPixelsNormal(resultPointer, rawGreen1Pixels, rawGreen2Pixels, width, height);
                }
                else
                {
                    InterpolateGreenPixelsReverse(resultPointer, rawGreen1Pixels, rawGreen2Pixels, width, height);
                }
            }
        }

        #region -- Debayer Normal --

        /// <summary>
        /// Fills every pixel whose row plus column is even, the top-left corner included, with the
        /// mean of its green neighbours: two at a corner, three on an edge, four inside. It works
        /// in place, and every neighbour it reads is a green sample site the walk never writes, so
        /// no computed value feeds another. Cell and the four neighbour indices move in lockstep
        /// and advance by two, so only the missing sites are visited.
        /// </summary>
        unsafe static void InterpolateGreenPixelsNormal(IUShortPointer resultPointer, ushort[] rawGreen1, ushort[] rawGreen2, int width, int height)
        {
            //        DEBAYER PATTERN
            //
            //        G . G . G . G .
            //        . R . G . G .
            //        . G . B . B
            //        . . B . G . R
            //        . G . G . G . G
            //        . B . B . B .
            //        ...................
            //        . . . . . . . .
            //
            // Unsafe - multi-tread


            int cell = 0;
            int curPlusOne = 1;
            int curMinusOne = -1;
            int curMinusWidth = -width;
            int curPlusWidth = width;

            // Number of missing sites in a row that have both a left and a right neighbour, which
            // leaves out the one site on the left or right edge. For width 8 this is 3.
            int wrapCount = (width / 2) - 1;
            int midHeightCount = (height / 2) - 1;
            int midHeightCountLess = midHeightCount - 1;
            // The loop below handles rows 1 to height-2. The top and bottom rows lack a neighbour
            // above or below, so they have their own code.
            int scalableHeight = height - 2;

            // p points at the start of the output. Every index below is an offset from it,
            // row-major with rows width long.
            var p = resultPointer.Pointer;

            // For the top left only (work out what's on the right and down)
            p[cell] = (ushort)(0.5 * (p[curPlusOne] + p[curPlusWidth]));

            // Increment by 2
            cell += 2;
            // The next missing site in the top row is column 2.
            curMinusOne += 2;
            curPlusOne += 2;
            curMinusWidth += 2;
            curPlusWidth += 2;

            // Top middle
            for (int i = 0; i < wrapCount; i++)
            {
                // There is no row above, so only left, right and below are averaged.
                p[cell] = (ushort)(OneThird * (p[curMinusOne] + p[curPlusOne] + p[curPlusWidth]));

                // Increment by 2
                cell += 2;
                curMinusOne += 2;
                curPlusOne += 2;
                curMinusWidth += 2;
                curPlusWidth += 2;
            }

            // Bottom alteration
            bool hopOne = false;

            // MID HEIGHT ------------------------------------------------------------------------

            // Scale the height - we ignore the top and bottom rows later
            for (int i = 0; i < scalableHeight; i++)
            {
                // Alter whether we hop on 0 or 1 differently
                // Done below, when the end numbers have been calculated
                // Avoids problems with left-right bound checking
                if (hopOne)
                {
                    // Reached when the previous row ended on its right edge, which leaves cell at
                    // column 1 of this row; stepping back reaches column 0. For width 8, row 1
                    // ends at 15, cell becomes 17 and then 16.
                    cell--;
                    curMinusOne--;
                    curPlusOne--;
                    curMinusWidth--;
                    curPlusWidth--;
                }
                else
                {
                    // Reached after a row that ended at column width-2, or after the top row,
                    // which leaves cell at column 0; stepping forward reaches column 1. For width
                    // 8 this moves cell from 8 to 9.
                    cell++;
                    curMinusOne++;
                    curPlusOne++;
                    curMinusWidth++;
                    curPlusWidth++;
                }
                // After the flip, true means this row's missing sites are in odd columns and the
                // last one is on the right edge. False means the first one is on the left edge.
                hopOne = !hopOne;


                // Do the hop, if we're set with hop enabled - this will avoid slowing down right bound checking

                if (!hopOne)
                {
                    // Left edge: there is no left neighbour.
                    p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curPlusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }

                // Do the 1 by 4 horizontal wrap
                for (int j = 0; j < wrapCount; j++)
                {
                    // Interior pixel: all four neighbours are used, so greens of 100, 120, 110 and
                    // 130 give 115.
                    p[cell] = (ushort)(0.25 * (p[curMinusWidth] + p[curPlusOne] + p[curMinusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }

                // Final Fixed Hop [1]
                if (hopOne)
                {
                    // Right edge: there is no right neighbour.
                    p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curMinusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }
            }

            // MID HEIGHT ------------------------------------------------------------------------

            if (hopOne)
            {
                // For any even height hopOne is false here, because the last middle row is even
                // and ended at column width-2. So cell moves from column 0 to column 1 of the
                // bottom row.
                cell--;
                curMinusOne--;
                curPlusOne--;
                curMinusWidth--;
                curPlusWidth--;
            }
            else
            {
                cell++;
                curMinusOne++;
                curPlusOne++;
                curMinusWidth++;
                curPlusWidth++;
            }

            // Bottom middle - should always hop one
            for (int i = 0; i < wrapCount; i++)
            {
                // There is no row below, so only above, left and right are averaged.
                p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curMinusOne] + p[curPlusOne]));

                // Increment by 2
                cell += 2;
                curMinusOne += 2;
                curPlusOne += 2;
                curMinusWidth += 2;
                curPlusWidth += 2;
            }

            // Bottom right
            p[cell] = (ushort)(0.5 * (p[curMinusWidth] + p[curMinusOne]));

            // Finished! \o/
        }

        #endregion

        #region -- Debayer Reverse --

        /// <summary>
        /// Mirror of the Normal walk for layouts whose top-left pixel is green. It fills the pixels
        /// whose row plus column is odd, starting at index 1. The top row ends at the top-right
        /// corner and the bottom row starts at the bottom-left corner. The bottom-right corner is a
        /// green sample and is not visited.
        /// </summary>
        unsafe static void InterpolateGreenPixelsReverse(IUShortPointer resultPointer, ushort[] rawGreen1, ushort[] rawGreen2, int width, int height)
        {
            //        DEBAYER PATTERN
            //
            //        . G . G . G . G
            //        G . G . G . G .
            //        . G . B . B
            //        . . B . G . R
            //        . G . G . G . G
            //        . B . B . B .
            //        ...................
            //        . . . . . . . .

            // Unsafe - multi-tread


            int cell = 1;
            // Neighbour indices for cell 1. curMinusWidth starts negative and is only read in rows
            // below the top.
            int curMinusOne = cell - 1;
            int curPlusOne = cell + 1;
            int curMinusWidth = cell - width;
            int curPlusWidth = cell + width;

            int wrapCount = (width / 2) - 1;
            int midHeightCount = (height / 2) - 1;
            int midHeightCountLess = midHeightCount - 1;
            int scalableHeight = height - 2;

            var p = resultPointer.Pointer;

            // Top middle
            for (int i = 0; i < wrapCount; i++)
            {
                // There is no row above, so only left, right and below are averaged.
                p[cell] = (ushort)(OneThird * (p[curMinusOne] + p[curPlusOne] + p[curPlusWidth]));

                // Increment by 2
                cell += 2;
                curMinusOne += 2;
                curPlusOne += 2;
                curMinusWidth += 2;
                curPlusWidth += 2;
            }

            // Top right
            p[cell] = (ushort)(0.5 * (p[curMinusOne] + p[curPlusWidth]));

            // Increment by 2
            cell += 2;
            // From the top-right corner at width-1 this lands at width+1, one past column 0 of row
            // 1, which is why hopOne starts true.
            curMinusOne += 2;
            curPlusOne += 2;
            curMinusWidth += 2;
            curPlusWidth += 2;

            // Bottom alteration
            bool hopOne = true;

            // MID HEIGHT ------------------------------------------------------------------------

            // Scale the height - we ignore the top and bottom rows later
            for (int i = 0; i < scalableHeight; i++)
            {
                // Alter whether we hop on 0 or 1 differently
                if (hopOne)
                {
                    // The previous row ended on its right edge, so step back to column 0.
                    cell--;
                    curMinusOne--;
                    curPlusOne--;
                    curMinusWidth--;
                    curPlusWidth--;
                }
                else
                {
                    // The previous row ended at column width-2, so step forward to column 1.
                    cell++;
                    curMinusOne++;
                    curPlusOne++;
                    curMinusWidth++;
                    curPlusWidth++;
                }
                hopOne = !hopOne;


                // Do the hop, if we're set with hop enabled - this will avoid slowing down right bound checking

                if (!hopOne)
                {
                    // Left edge: there is no left neighbour.
                    p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curPlusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }

                // Do the 1 by 4 horizontal wrap
                for (int j = 0; j < wrapCount; j++)
                {
                    // Interior pixel: all four neighbours are used.
                    p[cell] = (ushort)(0.25 * (p[curMinusWidth] + p[curPlusOne] + p[curMinusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }

                // Final Fixed Hop [1]
                if (hopOne)
                {
                    // Right edge: there is no right neighbour.
                    p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curMinusOne] + p[curPlusWidth]));

                    // Increment by 2
                    cell += 2;
                    curMinusOne += 2;
                    curPlusOne += 2;
                    curMinusWidth += 2;
                    curPlusWidth += 2;
                }
            }

            // MID HEIGHT ------------------------------------------------------------------------

            if (hopOne)
            {
                // Height is even, so the last middle row, height-2, has its missing sites in odd
                // columns and ends on the right edge. hopOne is true here and cell steps back to
                // column 0 of the bottom row.
                cell--;
                curMinusOne--;
                curPlusOne--;
                curMinusWidth--;
                curPlusWidth--;
            }
            else
            {
                cell++;
                curMinusOne++;
                curPlusOne++;
                curMinusWidth++;
                curPlusWidth++;
            }

            // Bottom left - should always hop one
            p[cell] = (ushort)(0.5 * (p[curPlusOne] + p[curMinusWidth]));

            // Increment by 2
            cell += 2;
            // After the bottom-left corner the next missing site is column 2. The loop below then
            // runs up to column width-2.
            curMinusOne += 2;
            curPlusOne += 2;
            curMinusWidth += 2;
            curPlusWidth += 2;

            // Bottom middle - should always hop one
            for (int i = 0; i < wrapCount; i++)
            {
                // There is no row below, so only above, left and right are averaged.
                p[cell] = (ushort)(OneThird * (p[curMinusWidth] + p[curMinusOne] + p[curPlusOne]));

                // Increment by 2
                cell += 2;
                curMinusOne += 2;
                curPlusOne += 2;
                curMinusWidth += 2;
                curPlusWidth += 2;
            }

            // Finished! \o/
        }

        #endregion

        #endregion

        #region == Generic Methods ==
        /// <summary>
        /// Blue and red go through the same three passes. The row and column passes are native
        /// calls made first. The centre pass comes last because none of the four neighbours it
        /// reads is a sample site.
        /// </summary>
        static void InterpolateBluePixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            //
            // BLUE CHANNEL INTERPOLATION (B = X - ) USING
            // - 1 - -
            // - - X -
            // - - 2 -
            //
            // X=B-(1 + 2)/ / 2

            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Same sequence as the blue channel; the channels differ only in the parity flags their
        /// callers pass.
        /// </summary>
        static void InterpolateRedPixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }


        /// <summary>
        /// Fills the pixels that share neither a row nor a column with the placed samples, one per
        /// 2x2 cell. Each gets the mean of its left, right, up and down neighbours, leaving out any
        /// outside the frame. Example: width 4, height 4, both flags false. The walk fills 5, 7, 13
        /// and 15: pixel 5 averages 4, 6, 1 and 9, pixel 7 averages 6, 3 and 11, and pixel 15
        /// averages 14 and 11.
        /// </summary>
        unsafe static void InterpolateCentres(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            // When columnIsOdd the samples sit in odd columns, so the pixel to fill takes the even
            // column. When rowIsOdd is false the first pixel to fill is on row 1.
            int cell = columnIsOdd ? 0 : 1;

            if (!rowIsOdd)
                cell += width;

            // Precalc stuff
            int widthLess1 = width - 2;
            // The loops below step by two up to these bounds, which gives width/2-1 non-edge cells
            // per row and height/2-1 middle rows. The edge cell and the edge row are handled
            // separately.
            int heightLess1 = height - 2;

            // Interpolation Cells
            int p1 = cell - 1;
            // The four neighbour indices move in lockstep with cell. When rowIsOdd, p3 starts
            // above the first row, but the top-row code never reads it.
            int p2 = cell + 1;
            int p3 = cell - width;
            int p4 = cell + width;

            // -----------------------------------------

            var p = resultPointer.Pointer;


            // With samples on odd rows the first row to fill is row 0, which has no up neighbour,
            // so it is done here before the general loop.
            if (rowIsOdd)
            {
                // HORIZONTAL ALIGNMENT

                if (columnIsOdd)
                {
                    // row / col odd
                    // Offset by 2
                    //.1.    . . .    . X .
                    //X 2  = . X . =  . 2 .
                    //              . . .
                    p[cell] = (ushort)(0.5 * (p[p2] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                // row odd
                //.1.    . . .    . . .
                //X 2  = . 2 . =  X 2 X
                //              . . .
                for (int w = 0; w < widthLess1; w += 2)
                {
                    p[cell] = (ushort)(OneThird * (p[p1] + p[p2] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                if (!columnIsOdd)
                {
                    // row odd / col even
                    // Offset by 0
                    //.1.    . . .    . . .
                    //X 2  = . 2 . =  X 2 X
                    //              . X .
                    p[cell] = (ushort)(0.5 * (p[p1] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                //New line
                p1 += width;
                p2 += width;
                p3 += width;
                p4 += width;
                // Adding width skips the row that holds samples and lands on the first pixel to
                // fill in the next row that needs filling.
                cell += width;
            }

            // Middle rows have pixels above and below. The left-edge pixel, present when
            // columnIsOdd, lacks a left neighbour; otherwise the right-edge pixel lacks a right
            // one.
            for (int h = 0; h < heightLess1; h += 2)
            {
                if (columnIsOdd)
                {
                    // col odd
                    //.1.    . . .    . . .
                    //X 2  = 1 2 3 =  X 2 X
                    //              . . .
                    p[cell] = (ushort)(OneThird * (p[p2] + p[p3] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                // Normal
                //.1.    . . .    . . .
                //X 2  = 1 2 3 =  X 2 X
                //              . . .
                for (int w = 0; w < widthLess1; w += 2)
                {
                    p[cell] = (ushort)(0.25 * (p[p1] + p[p2] + p[p3] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                if (!columnIsOdd)
                {
                    // col even
                    //.1.    . . .    . . .
                    //X 2  = 1 2 3 =  X 2 X
                    //              . X .
                    p[cell] = (ushort)(OneThird * (p[p1] + p[p3] + p[p4]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                //New line
                p1 += width;
                p2 += width;
                p3 += width;
                p4 += width;
                cell += width;
            }

            // With samples on even rows the last row to fill is height-1, which has no down
            // neighbour.
            if (!rowIsOdd)
            {
                // HORIZONTAL ALIGNMENT

                if (columnIsOdd)
                {
                    // row / col even
                    //.1.    . . .    . X .
                    //X 2  = 1 2 . =  X 2 .
                    //              . . .
                    p[cell] = (ushort)(0.5 * (p[p2] + p[p3]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                // row even
                //.1.    . . .    . . .
                //X 2  = 1 2 . =  X 2 .
                //              . . .
                for (int w = 0; w < widthLess1; w += 2)
                {
                    p[cell] = (ushort)(OneThird * (p[p1] + p[p2] + p[p3]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }

                if (!columnIsOdd)
                {
                    // row even / col even
                    //.1.    . . .    . . .
                    //X 2  = 1 2 . =  X 2 .
                    //              . X .
                    p[cell] = (ushort)(0.5 * (p[p1] + p[p3]));

                    //Increment 2
                    p1 += 2;
                    p2 += 2;
                    p3 += 2;
                    p4 += 2;
                    cell += 2;
                }
            }
        }

        #endregion
    
        #region separation and placement
        /// <summary>
        /// Splits the mosaic into its four sites: x even/y even, x odd/y even, x even/y odd, x odd/y odd.
        /// A mosaic with an extra column has rows one pixel longer than width.
        /// </summary>
        private static unsafe void SeparatePixels(IUShortPointer pointer, ushort[] pixels00, ushort[] pixels10, ushort[] pixels01, ushort[] pixels11, int width, int height, bool hasExtraColumn)
        {
            ushort* raw = pointer.Pointer;
            // When the raw width is odd, raw rows are width+1 long and the last pixel is never
            // copied. For raw width 5, width is 4 and the second row of each pair starts at index
            // 5.
            int stride = width + (hasExtraColumn ? 1 : 0);
            int halfWidth = width / 2;
            for (int row = 0; row < height / 2; row++)
            {
                // even is raw row 2*row and odd is the row after it. Each step takes one pixel of
                // each site from the same 2x2 cell.
                ushort* even = raw + 2 * row * stride;
                ushort* odd = even + stride;
                // The quarter-size planes are row-major with halfWidth columns, so target runs on
                // without gaps from row to row.
                int target = row * halfWidth;
                for (int column = 0; column < halfWidth; column++)
                {
                    pixels00[target] = even[2 * column];
                    pixels10[target] = even[2 * column + 1];
                    pixels01[target] = odd[2 * column];
                    pixels11[target] = odd[2 * column + 1];
                    target++;
                }
            }
        }

        /// <summary>
        /// Puts one site's pixels back at their places in the full-size result.
        /// </summary>
        private static unsafe void SetRawPixel(IUShortPointer resultPointer, ushort[] rawPixels, bool isOddRow, bool isOddColumn, int width, int height)
        {
            ushort* result = resultPointer.Pointer;
            int halfWidth = width / 2;
            for (int row = 0; row < height / 2; row++)
            {
                // The output has no extra column, so its rows are exactly width long. The target
                // row is 2*row plus the row parity, the start offset is the column parity, and
                // every second pixel is written. For width 4 with isOddRow true and isOddColumn
                // false, source row 0 goes to indices 4 and 6.
                ushort* target = result + (2 * row + (isOddRow ? 1 : 0)) * width + (isOddColumn ? 1 : 0);
                int source = row * halfWidth;
                for (int column = 0; column < halfWidth; column++)
                {
                    target[2 * column] = rawPixels[source + column];
                }
            }
        }

        /// <summary>
        /// Passes the output pointer and the parity flags straight to RenbeLorWrapper. The pointer
        /// comes from the caller's using block, which is still open.
        /// </summary>
        private static unsafe void InterpolateRows(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            RenbeLorWrapper.IxsalinFastDebayerInterpolateRows(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Column counterpart of InterpolateRows, also a direct native call.
        /// </summary>
        private static unsafe void InterpolateColumns(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            RenbeLorWrapper.IxsalinFastDebayerInterpolateColumns(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }
        #endregion
    }
}
