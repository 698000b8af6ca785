/*
 * Turns a raw Bayer mosaic into a colour image with separate red, green and blue channels, and can
 * then bin each channel. CreateImage first runs the hot-pixel remover in place on the raw samples.
 * It then queues one calculation per channel on a ThreadPoolHelper, and each one writes into its
 * own IPixelListEditor. Each channel first copies its own mosaic sites into its buffer and then
 * fills the gaps. Red and blue fill theirs through native row, column and centre passes; green
 * uses a managed neighbour average. When binning is in colour mode, Reduce bins each channel in
 * place and the channel sizes are set again before the ColourImage is built.
 */
using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public partial class Debayer3 : IDebayer3
	{
        #region impl

        /// <summary>
        /// Kept as a constant so the three-neighbour averages multiply instead of dividing.
        /// </summary>
        private const double OneThird = 1.0 / 3.0;

        /// <summary>
        /// Runs on the raw mosaic before any channel is built. The constructor puts the standard
        /// remover here when none is given.
        /// </summary>
        private IHotPixelRemoverColourPreDebayer2 hotPixelRemover;

        #endregion

        #region Ctor

        /// <summary>
        /// A null argument falls back to HotPixelRemoverColourPreDebayer2Standard.
        /// </summary>
        public Debayer3(IHotPixelRemoverColourPreDebayer2 hotPixelRemover = null)
        {
            this.hotPixelRemover = hotPixelRemover ?? new HotPixelRemoverColourPreDebayer2Standard();
        }

        #endregion

        #region IDebayer3 Members

        /// <summary>
        /// The whole build is timed as one section, with inner sections for debayering, hot-pixel
        /// removal and binning. The three channel editors are resized and filled in place, then
        /// handed to the returned ColourImage.
        /// </summary>
        public IColourImage CreateImage(IImageDetails details, IBinningInfo binningInfo, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            return App.TimeFunction<IColourImage>(IxsalinImagePerformanceSections.Image_Debayer3CreateImage, () =>
            {
                App.Start(IxsalinImagePerformanceSections.Image_Debayer3CreateImage_Internal);
                int width = details.Width;
                int height = details.Height;
                // Adding the image position keeps the pattern phase correct when the image starts
                // at an odd coordinate. For example, XBayerOffset 0 with X 3 gives 1, so the
                // columns swap roles.
                int xBayerOffset = (details.XBayerOffset + details.X) % 2;
                int yBayerOffset = (details.YBayerOffset + details.Y) % 2;

                // Rounds down to an even size, so a 1001 by 751 frame gives 1000 by 750 channels.
                // This matches SizeInfo's FinalWidth and FinalHeight, which the interpolation
                // uses.
                int finalSizeWidth = 2 * (width / 2);
                int finalSizeHeight = 2 * (height / 2);

                // Each channel must have its full even size before the calculations write into it
                // through pixel pointers.
                red.SetPixels( finalSizeWidth, finalSizeHeight);
                green.SetPixels( finalSizeWidth, finalSizeHeight);
                blue.SetPixels(finalSizeWidth, finalSizeHeight);

                ThreadPoolHelper threadPool = new ThreadPoolHelper(true, false);

                // The raw pointer stays open until Run returns, so the three calculations that
                // hold it are not left with a disposed pointer while Run is under way.
                using (IUShortPointer rawPixels = pixels.CreatePixelPointer())
                {
                    // Hot-pixel removal runs to completion before any calculation is queued, so
                    // every channel is built from the corrected samples.
                    if (this.hotPixelRemover != null)
                    {
                        App.TimeAction(IxsalinImagePerformanceSections.Image_Debayer3CreateImage_RemoveHotPixels, () =>
                        {
                            this.hotPixelRemover.RemoveHotPixels(rawPixels, pixels.Width, pixels.Height);
                        });
                    }

                    // This is built from the raw pixel list's own size and not from details. Odd
                    // raw sizes produce an XGap and a cropped final size.
                    SizeInfo sizeInfo = new SizeInfo(pixels.Width, pixels.Height);

                    // Blue, red and green each get their own result editor but share rawPixels and
                    // sizeInfo.
                    threadPool.AddCalculation<CreatePixelsRedBlue>(
                        new CreatePixelsRedBlue(CreateBluePixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, blue));
                    threadPool.AddCalculation<CreatePixelsRedBlue>(
                        new CreatePixelsRedBlue(CreateRedPixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, red));

                    threadPool.AddCalculation<CreatePixelsGreen>(
                        new CreatePixelsGreen(CreateGreenPixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, green));

                    // Runs the three queued channel calculations.
                    threadPool.Run();
                }

                App.Stop(IxsalinImagePerformanceSections.Image_Debayer3CreateImage_Internal);
                App.Start(IxsalinImagePerformanceSections.Image_Debayer3CreateImage_Bin);
                var newDetails = new ImageDetails(details);
                // Only BinningMode.Colour changes the channels. For any other mode the debayered
                // size is passed through unchanged.
                switch (binningInfo.Mode)
                {
                    case BinningMode.Colour:
                        {

                            // A 1 by 1 bin is skipped here as well as inside Reduce, so the
                            // channels are not resized for nothing.
                            if (binningInfo.XBin != 1 || binningInfo.YBin != 1)
                            {
                                using (IUShortPointer redPointer = red.CreatePixelPointer())
                                {
                                    using (IUShortPointer greenPointer = green.CreatePixelPointer())
                                    {
                                        using (IUShortPointer bluePointer = blue.CreatePixelPointer())
                                        {
                                            // Each channel is binned at the even debayered size it
                                            // was given above.
                                            Reduce(redPointer, finalSizeWidth, finalSizeHeight, binningInfo.XBin,
                                                   binningInfo.YBin);
                                            Reduce(greenPointer, finalSizeWidth, finalSizeHeight, binningInfo.XBin,
                                                   binningInfo.YBin);
                                            Reduce(bluePointer, finalSizeWidth, finalSizeHeight, binningInfo.XBin,
                                                   binningInfo.YBin);
                                        }
                                    }
                                }

                                // Integer division matches the number of blocks Reduce writes. A
                                // width of 1000 with XBin 3 gives 333 columns, and the leftover
                                // column is dropped.
                                finalSizeWidth /= binningInfo.XBin;
                                finalSizeHeight /= binningInfo.YBin;

                                // Reduce has already packed the binned values at the front of each
                                // buffer. This sets the smaller size those values now fill.
                                red.SetPixels(finalSizeWidth, finalSizeHeight);
                                green.SetPixels(finalSizeWidth, finalSizeHeight);
                                blue.SetPixels(finalSizeWidth, finalSizeHeight);
                            }
                        }
                        break;
                }

                // The returned details are a copy of the input, carrying the debayered size and,
                // if binned, the reduced size.
                newDetails.Width = finalSizeWidth;
                newDetails.Height = finalSizeHeight;
                App.Stop(IxsalinImagePerformanceSections.Image_Debayer3CreateImage_Bin);

                return new ColourImage(newDetails, red, green, blue);
            });
        }

        /// <summary>
        /// Sums each xBin by yBin block and writes the results, packed row by row, to the start of
        /// the same buffer. The write index never passes the first index of the block being read,
        /// so in-place output never overwrites samples still to be summed. For a 4 by 4 buffer with
        /// 2 by 2 bins, data[0], [1], [4] and [5] go to data[0]; data[2], [3], [6] and [7] go to
        /// data[1]; data[8], [9], [12] and [13] go to data[2].
        /// </summary>
        private static unsafe void Reduce(IUShortPointer pointer, int width, int height, int xBin, int yBin)
        {
            if (xBin == 1 && yBin == 1)
            {
                return;
            }

            ushort* data = pointer.PointerAt(0);

            int rowStart = 0;
            int pixelCount = 0;

            // Rounds the limits down to whole blocks, so partial blocks at the right and bottom
            // edges are ignored. With a width of 10 and xBin 3, only columns 0 to 8 are read.
            int outerLimit = yBin * (height / yBin);
            int innerLimit = xBin * (width / xBin);

            for (int row = 0; row < outerLimit; row += yBin)
            {
                for (int column = 0; column < innerLimit; column += xBin)
                {
                    int sum = 0;

                    // Index of the top-left sample of the current block. Each inner row of the
                    // block moves it down by one full width.
                    int rowPixelIndex = rowStart + column;

                    for (int i = 0; i < yBin; i++)
                    {
                        for (int j = 0; j < xBin; j++)
                        {
                            sum += data[rowPixelIndex + j];
                        }

                        rowPixelIndex += width;
                    }

                    // The sum saturates rather than wrapping. Four samples of 20000 give 80000,
                    // which is stored as 65535.
                    if (sum > ushort.MaxValue)
                    {
                        sum = ushort.MaxValue;
                    }

                    // pixelCount grows by one for each block, so the output has width/xBin values
                    // per row, packed without gaps.
                    data[pixelCount++] = (ushort)sum;
                }

                // Moves the read start down by yBin full rows, to the next row of blocks.
                rowStart += width * yBin;
            }
        }

        /// <summary>
        /// Turns the pattern phase into an order of the four site arrays, then hands off to the
        /// position-based overload. Red always lands on the site whose x and y parity equal
        /// xBayerOffset and yBayerOffset, and blue on the opposite site. For example, x 1 and y 0
        /// sends odd-x, even-y samples to red and even-x, odd-y samples to blue.
        /// </summary>
        private static void SeparatePixels(IUShortPointer pointer, int xBayerOffset, int yBayerOffset,
                                           ushort[] isolatedRedPixels, ushort[] isolatedGreen1Pixels,
                                           ushort[] isolatedGreen2Pixels, ushort[] isolatedBluePixels, int width, int height, bool hasExtraColumn)
        {
            if (xBayerOffset == 0)
            {
                if (yBayerOffset == 0)
                {
                    //Almost norm
                    SeparatePixels(pointer, isolatedRedPixels, isolatedGreen1Pixels, isolatedGreen2Pixels,
                                           isolatedBluePixels, width, height, hasExtraColumn);
                }
                else
                {
                    //BG
                    SeparatePixels(pointer, isolatedGreen2Pixels, isolatedBluePixels, isolatedRedPixels, isolatedGreen1Pixels,
                                       width, height, hasExtraColumn);
                }
            }
            else
            {
                if (yBayerOffset == 0)
                {
                    //GR
                    SeparatePixels(pointer, isolatedGreen1Pixels, isolatedRedPixels, isolatedBluePixels, isolatedGreen2Pixels,
                                           width, height, hasExtraColumn);
                }
                else
                {
                    //RG
                    SeparatePixels(pointer, isolatedBluePixels, isolatedGreen2Pixels, isolatedGreen1Pixels, isolatedRedPixels, width, height, hasExtraColumn);
                }
            }
        }

        #endregion

        #region SizeInfo class

        /// <summary>
        /// Holds the raw size alongside the even size that is processed. XGap is 1 when the raw
        /// width is odd and 0 otherwise. Only the width gets a gap value; an odd height just leaves
        /// the last raw row out of FinalHeight.
        /// </summary>
        private class SizeInfo
        {
            public SizeInfo(int rawWidth, int rawHeight)
            {
                this.RawWidth = rawWidth;
                this.RawHeight = rawHeight;

                // A raw width of 1001 gives a FinalWidth of 1000 and an XGap of 1.
                if (rawWidth % 2 == 1)
                {
                    this.FinalWidth = rawWidth - 1;
                    this.XGap = 1;

                }
                else
                {
                    this.FinalWidth = rawWidth;
                    this.XGap = 0;
                }

                // A raw height of 751 gives a FinalHeight of 750.
                if (rawHeight % 2 == 1)
                {
                    this.FinalHeight = rawHeight - 1;
                }
                else
                {
                    this.FinalHeight = rawHeight;
                }
            }

            public int RawWidth { get; private set; }

            public int RawHeight { get; private set; }

            public int FinalWidth { get; private set; }

            public int FinalHeight { get; private set; }

            public int XGap { get; private set; }
        }

        #endregion

        #region New functions

        /// <summary>
        /// Hands one Bayer site, chosen by row and column parity, to the native routine. It passes
        /// the raw row length (RawWidth) along with the final size and XGap, so the raw rows and
        /// the result rows can differ in length.
        /// </summary>
        private static unsafe void SetRawPixel(IUShortPointer resultPointer, IUShortPointer rawPixels, bool isOddRow, bool isOddColumn, SizeInfo sizeInfo)
        {
            RenbeLorWrapper.IxsalinFastDebayerSetRawPixel(resultPointer.Pointer, rawPixels.Pointer, isOddRow, isOddColumn, sizeInfo.RawWidth, sizeInfo.FinalWidth, sizeInfo.FinalHeight, sizeInfo.XGap);
        }

        #region Red, blue...

        /// <summary>
        /// Wraps a red or blue channel builder and its arguments so it can be queued as an
        /// ICalculation. Calculate simply forwards the stored arguments to the delegate.
        /// </summary>
        private class CreatePixelsRedBlue : ICalculation
        {
            private Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action;
            private IUShortPointer rawPixels;
            private SizeInfo sizeInfo;
            private int xBayerOffset;
            private int yBayerOffset;
            private IPixelListEditor result;

            public CreatePixelsRedBlue(Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action, IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
            {
                this.action = action;
                this.rawPixels = rawPixels;
                this.sizeInfo = sizeInfo;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            public void Calculate()
            {
                this.action(rawPixels, sizeInfo, xBayerOffset, yBayerOffset, result);
            }

            public IPixelListEditor Result
            {
                get { return result; }
            }
        }

        /// <summary>
        /// Same wrapper for the green builder. It differs only in exposing the result's RawArray
        /// instead of the editor.
        /// </summary>
        private class CreatePixelsGreen : ICalculation
        {
            private Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action;
            private IUShortPointer rawPixels;
            private SizeInfo sizeInfo;
            private int xBayerOffset;
            private int yBayerOffset;
            private IPixelListEditor result;

            public CreatePixelsGreen(Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action, IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
            {
                this.action = action;
                this.rawPixels = rawPixels;
                this.sizeInfo = sizeInfo;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            public void Calculate()
            {
                this.action(rawPixels, sizeInfo, xBayerOffset, yBayerOffset, result);
            }

            /// <summary>
            /// Reads the editor's array after the calculation has filled it.
            /// </summary>
            public ushort[] Result
            {
                get { return this.result.RawArray; }
            }
        }

        /// <summary>
        /// Blue sits at the opposite parity to red. With offsets 0 and 0, red is at even rows and
        /// even columns, so blue is taken from odd rows and odd columns, and the blue gaps are then
        /// filled.
        /// </summary>
        private static void CreateBluePixels(IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset,
                                             int yBayerOffset, IPixelListEditor result)
        {
            using (IUShortPointer resultPointer = result.CreatePixelPointer())
            {
                // An offset of 0 means blue rows and columns are odd; an offset of 1 means they
                // are even.
                bool rowIsOdd = yBayerOffset == 0;
                bool columnIsOdd = xBayerOffset == 0;

                SetRawPixel(resultPointer, rawPixels, rowIsOdd, columnIsOdd, sizeInfo);
                InterpolateBluePixels(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight, rowIsOdd, columnIsOdd);
            }
        }

        /// <summary>
        /// Red is taken from the site whose row and column parity equal yBayerOffset and
        /// xBayerOffset, and its gaps are then filled.
        /// </summary>
        private static void CreateRedPixels(IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset,
                                            int yBayerOffset, IPixelListEditor result)
        {
            using (IUShortPointer resultPointer = result.CreatePixelPointer())
            {
                bool rowIsOdd = yBayerOffset == 1;
                bool columnIsOdd = xBayerOffset == 1;

                SetRawPixel(resultPointer, rawPixels, rowIsOdd, columnIsOdd, sizeInfo);
                InterpolateRedPixels(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight, rowIsOdd, columnIsOdd);
            }
        }

        /// <summary>
        /// Green occupies the two mixed-parity sites, so both are copied into the same buffer
        /// before the gaps are filled. With offsets 0 and 0, site one is even rows and odd columns,
        /// and site two is odd rows and even columns.
        /// </summary>
        private static void CreateGreenPixels(IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset,
                                              int yBayerOffset, IPixelListEditor result)
        {
            using (IUShortPointer resultPointer = result.CreatePixelPointer())
            {
                bool oddRow1 = yBayerOffset == 1;
                bool oddColumn1 = xBayerOffset == 0;

                bool oddRow2 = yBayerOffset == 0;
                bool oddColumn2 = xBayerOffset == 1;

                // The second call adds the other green site to the same buffer. Together they
                // leave only the red and blue positions empty.
                SetRawPixel(resultPointer, rawPixels, oddRow1, oddColumn1, sizeInfo);
                SetRawPixel(resultPointer, rawPixels, oddRow2, oddColumn2, sizeInfo);

                // Equal offsets leave the green gaps at even positions in row 0, which is the
                // layout Normal expects. Unequal offsets leave them at odd positions in row 0,
                // which Reverse expects.
                if (xBayerOffset == yBayerOffset)
                {
                    InterpolateGreenPixelsNormal(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight);
                }
                else
                {
                    InterpolateGreenPixelsReverse(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight);
                }
            }
        }

        #endregion

        #region Green

        /// <summary>
        /// Fills the green gaps when row 0 has them at even columns: 0, 2 and so on, with odd rows
        /// at odd columns. One cursor and its four neighbour indices step by 2 across a row and by
        /// 1 at each row change. Interior gaps take the mean of four neighbours, edges three and
        /// corners two. Results are truncated, so 100, 101 and 103 give 304 times one third, stored
        /// as 101. Width and height must be even and at least 2.
        /// </summary>
        private static unsafe void InterpolateGreenPixelsNormal(IUShortPointer resultPointer, int width, int height)
        {
            int pointer = 0;
            int pointerLeft = -1;
            int pointerRight = 1;
            int pointerUp = -width;
            int pointerDown = width;
            // The number of gaps per row, not counting the one at the row start or end that has
            // only three neighbours. For a width of 8 this is 3.
            int widthLimit = width / 2 - 1;
            // The loop covers every row except the first and last, which have no neighbour above
            // or below.
            int heightLoopLimit = height - 2;

            // In row 0, pointerUp is negative but is never read, and the corner at index 0
            // averages only its right and down neighbours.
            ushort* data = resultPointer.Pointer;

            //first row
            data[pointer] = (ushort) (0.5 * (data[pointerRight] + data[pointerDown]));

            //...2, 2 increments
            pointer += 2;
            pointerLeft += 2;
            pointerRight += 2;
            pointerUp += 2;
            pointerDown += 2;

            //widthLimit - 1 more
            for (int i = 0; i < widthLimit; i++)
            {
                // The first-row gaps at columns 2 up to width minus 2 have no neighbour above, so
                // they use left, right and down. After the loop the cursor rests at index width,
                // which is row 1, column 0.
                data[pointer] = (ushort) (OneThird * (data[pointerLeft] + data[pointerRight] + data[pointerDown]));

                pointer += 2;
                pointerLeft += 2;
                pointerRight += 2;
                pointerUp += 2;
                pointerDown += 2;
            }

            // Tracks which row phase is next. After the toggle below, true means an odd row whose
            // gaps are at odd columns and end at the last column.
            bool rowOdd = false;

            //...to be run enough times for The Nth pixel is to the Nth pixel of the original image...
            for (int i = 0; i < heightLoopLimit; i++)
            {
                // The single step on a row change moves the cursor between column 0 and column 1.
                // Going from row 1 to row 2 steps back from 2W+1 to 2W; going from row 0 to row 1
                // steps forward from W to W+1.
                if (rowOdd)
                {
                    pointer--;
                    pointerLeft--;
                    pointerRight--;
                    pointerUp--;
                    pointerDown--;
                }
                else
                {
                    pointer++;
                    pointerLeft++;
                    pointerRight++;
                    pointerUp++;
                    pointerDown++;
                }

                rowOdd = !rowOdd; //used below

                //The below code is used for the pixel at the start of the row (and the end of the row)
                if (!rowOdd)
                {
                    // The gap at column 0 of an even row has no left neighbour.
                    data[pointer] = (ushort) (OneThird*(data[pointerUp] + data[pointerRight] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }

                // On an odd row this covers columns 1 up to width minus 3. On an even row, after
                // the start pixel, it covers columns 2 up to width minus 2.
                for (int j = 0; j < widthLimit; j++)
                {
                    data[pointer] =
                        (ushort)
                        (0.25 * (data[pointerUp] + data[pointerRight] + data[pointerLeft] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }

                //Used for end of row (2)
                if (rowOdd)
                {
                    // The gap in the last column of an odd row has no right neighbour. The cursor
                    // then lands on column 1 of the next row, ready for the step back.
                    data[pointer] = (ushort) (OneThird*(data[pointerUp] + data[pointerLeft] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }
            }
            //The above code handles two rows (barring end and start) first row assumes as a pixel above and below it 

            //The below block is used for the last row
            if (rowOdd)
            {
                // The row count inside the loop is even, so rowOdd ends false and the cursor moves
                // from column 0 to column 1 of the last row, where its gaps are.
                pointer -= 1;
                pointerLeft -= 1;
                pointerRight -= 1;
                pointerUp -= 1;
                pointerDown -= 1;
            }
            else
            {
                pointer += 1;
                pointerLeft += 1;
                pointerRight += 1;
                pointerUp += 1;
                pointerDown += 1;
            }

            // Gaps in the last row have no neighbour below. The loop stops short of the final
            // column, which has no right neighbour either and is filled separately after it.
            for (int i = 0; i < widthLimit; i++)
            {
                data[pointer] = (ushort) (OneThird * (data[pointerLeft] + data[pointerRight] + data[pointerUp]));

                pointer += 2;
                pointerLeft += 2;
                pointerRight += 2;
                pointerUp += 2;
                pointerDown += 2;
            }

            //last pixel
            data[pointer] = (ushort) (0.5 * (data[pointerLeft] + data[pointerUp]));
        }

        /// <summary>
        /// Mirror of the Normal fill for gaps that start at odd columns in row 0 and at column 0 in
        /// row 1. It uses the same neighbour counts, the same truncation and the same requirement
        /// for even sizes.
        /// </summary>
        private static unsafe void InterpolateGreenPixelsReverse(IUShortPointer resultPointer, int width, int height)
        {
            // Row 0 starts at column 1. Its neighbour indices follow the cursor, and the up index
            // is never read in this row.
            int pointer = 1;
            int pointerLeft = pointer - 1;
            int pointerRight = pointer + 1;
            int pointerUp = pointer - width;
            int pointerDown = pointer + width;
            int widthLimit = width / 2 - 1;
            int heightLoopLimit = height - 2;

            ushort* data = resultPointer.Pointer;


            //widthLimit  more
            for (int i = 0; i < widthLimit; i++)
            {
                data[pointer] = (ushort) (OneThird * (data[pointerLeft] + data[pointerRight] + data[pointerDown]));

                pointer += 2;
                pointerLeft += 2;
                pointerRight += 2;
                pointerUp += 2;
                pointerDown += 2;
            }
            // The last gap of row 0 is a corner, so it averages only left and down. The step that
            // follows moves the cursor to W+1.
            data[pointer] = (ushort)(0.5 * (data[pointerLeft] + data[pointerDown]));

            //...2, 2 increments
            pointer += 2;
            pointerLeft += 2;
            pointerRight += 2;
            pointerUp += 2;
            pointerDown += 2;

            // Starting as true makes the first row change step back to column 0 of row 1, whose
            // gaps are at even columns.
            bool rowOdd = true;
            //...to be run enough times for The Nth pixel is to the Nth pixel of the original image...
            for (int i = 0; i < heightLoopLimit; i++)
            {
                if (rowOdd)
                {
                    pointer--;
                    pointerLeft--;
                    pointerRight--;
                    pointerUp--;
                    pointerDown--;
                }
                else
                {
                    pointer++;
                    pointerLeft++;
                    pointerRight++;
                    pointerUp++;
                    pointerDown++;
                }

                rowOdd = !rowOdd; //used below

                //The below code is used for the pixel at the start of the row (and the end of the row)
                if (!rowOdd)
                {
                    // On even-phase rows the first gap is at column 0 and has no left neighbour.
                    data[pointer] = (ushort) (OneThird * (data[pointerUp] + data[pointerRight] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }

                for (int j = 0; j < widthLimit; j++)
                {
                    data[pointer] =
                        (ushort)
                        (0.25 * (data[pointerUp] + data[pointerRight] + data[pointerLeft] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }

                //Used for end of row (2)
                if (rowOdd)
                {
                    data[pointer] = (ushort) (OneThird * (data[pointerUp] + data[pointerLeft] + data[pointerDown]));

                    //...2, 2 increments
                    pointer += 2;
                    pointerLeft += 2;
                    pointerRight += 2;
                    pointerUp += 2;
                    pointerDown += 2;
                }
            }
            //The above code handles two rows (barring end and start) first row assumes as a pixel above and below it 

            //The below block is used for the last row
            if (rowOdd)
            {
                pointer -= 1;
                pointerLeft -= 1;
                pointerRight -= 1;
                pointerUp -= 1;
                pointerDown -= 1;
            }
            else
            {
                pointer += 1;
                pointerLeft += 1;
                pointerRight += 1;
                pointerUp += 1;
                pointerDown += 1;
            }

            //first pixel of the last row
            data[pointer] = (ushort)(0.5 * (data[pointerRight] + data[pointerUp]));

            //...2, 2 increments
            pointer += 2;
            pointerLeft += 2;
            pointerRight += 2;
            pointerUp += 2;
            pointerDown += 2;

            for (int i = 0; i < widthLimit; i++)
            {
                data[pointer] = (ushort) (OneThird * (data[pointerLeft] + data[pointerRight] + data[pointerUp]));

                pointer += 2;
                pointerLeft += 2;
                pointerRight += 2;
                pointerUp += 2;
                pointerDown += 2;
            }
        }

        #endregion

        #region Red, Blue

        /// <summary>
        /// Runs three native passes in this order on the same buffer. Red uses the identical
        /// sequence; only the parity flags from the caller differ.
        /// </summary>
        private static void InterpolateBluePixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }

        private static void InterpolateRedPixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Passes the channel buffer with its even size and the parity of its own samples to the
        /// native row pass.
        /// </summary>
        private static unsafe void InterpolateRows(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            RenbeLorWrapper.IxsalinFastDebayerInterpolateRows(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }

        private static unsafe void InterpolateColumns(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            RenbeLorWrapper.IxsalinFastDebayerInterpolateColumns(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }

        private static unsafe void InterpolateCentres(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            RenbeLorWrapper.IxsalinFastDebayerInterpolateCentres(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }
        #endregion

        #endregion
    
        #region separation
        /// <summary>
        /// Splits the mosaic into its four sites: x even/y even, x odd/y even, x even/y odd, x odd/y odd.
        /// A mosaic with an extra column has rows one pixel longer than width.
        /// </summary>
        private static unsafe void SeparatePixels(IUShortPointer pointer, ushort[] pixels00, ushort[] pixels10, ushort[] pixels01, ushort[] pixels11, int width, int height, bool hasExtraColumn)
        {
            // Reads the raw mosaic two rows at a time and writes one row into each of the four
            // half-size arrays.
            ushort* raw = pointer.Pointer;
            // An extra column lengthens each raw row by one sample, and that sample is skipped.
            // For a width of 6, row 2 then starts at index 14 instead of 12.
            int stride = width + (hasExtraColumn ? 1 : 0);
            int halfWidth = width / 2;
            for (int row = 0; row < height / 2; row++)
            {
                // even points at raw row 2 times row and odd at the row after it. Each pair of raw
                // rows becomes one output row in every array.
                ushort* even = raw + 2 * row * stride;
                ushort* odd = even + stride;
                // Each output array is halfWidth wide and height/2 rows tall. For a width of 6,
                // output row 1 starts at index 3.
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
        #endregion
    }
}
