/*
 * Detects hot pixels on a Bayer mosaic and writes their replacements into four separate colour
 * planes (red, green1, green2, blue), each half the mosaic's width and height. Either overload
 * converts each mosaic pixel into SDs from the mean of its colour plane, using a reused float
 * buffer laid out as a grid of 2 × plane width by 2 × plane height. It then checks corners, edges
 * and interior with precomputed neighbour offset sets. Pixels that stand out and have at most two
 * hot neighbours outside a bright cluster are collected into the list exposed by HotPixels. Each
 * collected pixel is then overwritten in its colour plane with its colour's mean plus the
 * neighbours' average SD times that colour's SD; the mosaic itself is only read.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelRemoverColourPreDebayerStandard : IHotPixelRemoverColourPreDebayer
    {
        #region "Structures"

        /// <summary>
        /// One hot pixel or, when stored in hotNeighbours, one hot neighbour. It holds the mosaic x
        /// and y, its SD value, the mean SD of its non-hot neighbours (0 for neighbours) and the
        /// offset set used for it. Position and Value present it as a point and its SD value.
        /// </summary>
        private struct HotPixel : IHotPixel
        {
            #region "Constructors"

            public HotPixel(int x, int y, float sd, float averageNeighbourSD, IArray<int> offsets)
                : this()
            {
                X = x;
                Y = y;
                SD = sd;
                AverageNeighbourSD = averageNeighbourSD;
                Offsets = offsets;
            }

            #endregion

            #region IHotPixel Members

            public Point2D Position
            {
                get
                {
                    return new Point2D(X, Y);
                }
            }

            public double Value
            {
                get
                {
                    return SD;
                }
            }
            #endregion

            #region "Properties"

            public int X { get; private set; }

            public int Y { get; private set; }

            public float SD { get; private set; }

            public float AverageNeighbourSD { get; private set; }

            public IArray<int> Offsets { get; private set; }
            #endregion
        }

        #endregion


        #region "Fields"

        /// <summary>
        /// Threshold in SDs of the pixel's own colour: a pixel below 1.1 is never a candidate. It
        /// is also the multiplier in the isolation test.
        /// </summary>
        private double nmrSD;

        /// <summary>
        /// Size of the mosaic grid, which is twice the plane size in each direction. The stored
        /// width also tells InitOffsetArray whether its sets are current.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Per-pixel SD values in mosaic layout, kept between calls and reallocated only when the
        /// pixel count changes.
        /// </summary>
        private float[] sdPixels;

        /// <summary>
        /// Neighbour offsets indexed [column class, row class], with class 0 for the first column
        /// or row, 1 for the interior and 2 for the last, so each set lists only the neighbours
        /// inside the grid.
        /// </summary>
        private IArray<int>[,] offsetArray;

        /// <summary>
        /// Results of the latest call, exposed through HotPixels. hotNeighbours is scratch space
        /// that each FindHotNeighbours call overwrites.
        /// </summary>
        private PublicArray<IHotPixel, HotPixel> hotPixels;
        private SimpleArray<HotPixel> hotNeighbours;
        #endregion


        #region "Constructors"

        public HotPixelRemoverColourPreDebayerStandard()
        {
            nmrSD = 1.1;
            width = 0;
            height = 0;
            hotPixels = new PublicArray<IHotPixel, HotPixel>();
            hotNeighbours = new SimpleArray<HotPixel>();
            offsetArray = new IArray<int>[3, 3];
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// InitOffsetArray must read the stored width before this method overwrites it.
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
        /// sets are rebuilt only when the width changes, and the stored width starts at 0 so the
        /// first call always builds them.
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
        /// Takes the full mosaic as an array, pinned only for reading, and writes the replacements
        /// into each plane's RawArray. The plane statistics are computed here with CalcStats16.
        /// </summary>
        unsafe public void RemoveHotPixels(UInt16[] pixels, IPixelList redPixels, IPixelList green1Pixels, IPixelList green2Pixels, IPixelList bluePixels)
        {
            fixed (UInt16* corrPixels = pixels)
            {
                UInt16* rawPixels = corrPixels;
                UInt16[] redPix = redPixels.RawArray;
                UInt16[] green1Pix = green1Pixels.RawArray;
                UInt16[] green2Pix = green2Pixels.RawArray;
                UInt16[] bluePix = bluePixels.RawArray;
                // The mosaic size is derived from the red plane alone, so the pixels array must
                // hold at least 2 × red width by 2 × red height values, and every plane must be
                // the red plane's size.
                int rawWidth = 2 * redPixels.Width;
                int rawHeight = 2 * redPixels.Height;
                int sizeColour = rawWidth * rawHeight;

                Init(rawWidth, rawHeight);

                IStats red = PixelFunctions.App.CalcStats16.Perform(redPix);
                IStats green1 = PixelFunctions.App.CalcStats16.Perform(green1Pix);
                IStats green2 = PixelFunctions.App.CalcStats16.Perform(green2Pix);
                IStats blue = PixelFunctions.App.CalcStats16.Perform(bluePix);

                // run through image, find mean, sd, mark outliers etc... add to possibles list
                float meanRed = (float)red.Mean;
                float meanGreen1 = (float)green1.Mean;
                float meanGreen2 = (float)green2.Mean;
                float meanBlue = (float)blue.Mean;

                float sdRed = (float)red.SD;
                float sdGreen1 = (float)green1.SD;
                float sdGreen2 = (float)green2.SD;
                float sdBlue = (float)blue.SD;

                // A zero SD in any plane ends the call before hotPixels is cleared, so no plane
                // changes and HotPixels still returns the previous call's list.
                if (sdRed == 0 || sdGreen1 == 0 || sdGreen2 == 0 || sdBlue == 0)
                {
                    return;
                }


                // Each step handles one 2x2 block: top left uses the red statistics, top right
                // green1, bottom left green2 and bottom right blue. Both dimensions are even, so
                // stopping before the last row and column still covers every block.
                int heightSkip = rawHeight - 1;
                int widthSkip = rawWidth - 1;
                for (int y = 0; y < heightSkip; y += 2)
                {
                    int startindexPixel = y * rawWidth;
                    int startindexPixelP1 = startindexPixel + rawWidth;

                    for (int x = 0; x < widthSkip; x += 2)
                    {
                        int iPixel = startindexPixel + x;

                        int iPixelRed = iPixel + 1;

                        int iPixelGreen1P1 = startindexPixelP1 + x;
                        int iPixelGreen2 = iPixelGreen1P1 + 1;

                        sdPixels[iPixel] = (rawPixels[iPixel] - meanRed) / sdRed;
                        sdPixels[iPixelRed] = (rawPixels[iPixelRed] - meanGreen1) / sdGreen1;
                        sdPixels[iPixelGreen1P1] = (rawPixels[iPixelGreen1P1] - meanGreen2) / sdGreen2;
                        sdPixels[iPixelGreen2] = (rawPixels[iPixelGreen2] - meanBlue) / sdBlue;
                    }
                }

                hotPixels.Clear(false);
                hotNeighbours.Clear();

                // Hotpixels on corners:
                CheckIfHotPixel(0, 0, 0, sdPixels[0], offsetArray[0, 0]);
                // Corner sets are looked up as [x class, y class], so the top right corner, at x =
                // rawWidth − 1 and y = 0, uses [2, 0].
                CheckIfHotPixel(rawWidth - 1, 0, rawWidth - 1, sdPixels[rawWidth - 1], offsetArray[2, 0]);
                CheckIfHotPixel(0, rawHeight - 1, sizeColour - rawWidth, sdPixels[sizeColour - rawWidth], offsetArray[0, 2]);
                CheckIfHotPixel(rawWidth - 1, rawHeight - 1, sizeColour - 1, sdPixels[sizeColour - 1], offsetArray[2, 2]);

                // (rest) Hotpixels on lat row (top and bottom rows)
                int indexBottomRow = sizeColour - rawWidth;
                // The edge loops skip the corner pixels, which were handled above.
                for (int x = 1; x < rawWidth - 1; x++)
                {
                    // Hotpixels on top row:     
                    CheckIfHotPixel(x, 0, x, sdPixels[x], offsetArray[1, 0]);

                    // Hotpixels on bottom row:     
                    CheckIfHotPixel(x, rawHeight - 1, indexBottomRow + x, sdPixels[indexBottomRow + x], offsetArray[1, 2]);
                }

                // (rest) Hotpixels on left and right columns (bar corners)
                int indexArrayLeft = rawWidth;
                int indexArrayRight = rawWidth + rawWidth - 1;
                for (int y = 1; y < rawHeight - 1; y++)
                {
                    // Hotpixels on left:     
                    CheckIfHotPixel(0, y, indexArrayLeft, sdPixels[indexArrayLeft], offsetArray[0, 1]);

                    // Hotpixels on right:     
                    CheckIfHotPixel(rawWidth - 1, y, indexArrayRight, sdPixels[indexArrayRight], offsetArray[2, 1]);

                    indexArrayLeft += rawWidth;
                    indexArrayRight += rawWidth;
                }

                // (rest) Hotpixels on middle:
                IArray<int> offsetMiddle = offsetArray[1, 1];
                // index starts at the row start and is incremented before use, so at x = 1 it
                // points at y × rawWidth + 1.
                for (int y = 1; y < rawHeight - 1; y++)
                {
                    int indexStartArray = y * rawWidth;
                    for (int x = 1; x < rawWidth - 1; x++)
                    {
                        indexStartArray++;

                        float pixSD = sdPixels[indexStartArray];

                        // This repeats CheckIfHotPixel's own threshold, so the call and its
                        // neighbour search are skipped for ordinary pixels.
                        if (pixSD < nmrSD)
                        {
                            continue;
                        }

                        CheckIfHotPixel(x, y, indexStartArray, pixSD, offsetMiddle);
                    }
                }

                // Replace hotpixels:
                float[,] means = new float[2, 2];
                means[0, 0] = (float)red.Mean;
                means[0, 1] = (float)green1.Mean;
                means[1, 0] = (float)green2.Mean;
                means[1, 1] = (float)blue.Mean;

                float[,] sds = new float[2, 2];
                sds[0, 0] = (float)red.SD;
                sds[0, 1] = (float)green1.SD;
                sds[1, 0] = (float)green2.SD;
                sds[1, 1] = (float)blue.SD;

                int widthRaw = redPixels.Width;
                foreach (HotPixel hotPixel in hotPixels.SimpleArray)
                {
                    int x = hotPixel.X;
                    int y = hotPixel.Y;

                    float averageSDOfNeighbours = hotPixel.AverageNeighbourSD;

                    int xValue = x % 2;
                    int yValue = y % 2;
                    // Chooses the plane from the block position; x / 2 and y / 2 give the pixel
                    // within the plane. For example, x 5, y 3 is block position (1, 1), which is
                    // blue, and plane pixel (2, 1), at index 1 × plane width + 2.
                    UInt16[] colPixels = yValue == 0 ? (xValue == 0 ? redPix : green1Pix) : (xValue == 0 ? green2Pix : bluePix);
                    int xCol = x / 2;
                    int yCol = y / 2;

                    int indexPixels = yCol * widthRaw + xCol;
                    float mean = means[yValue, xValue];
                    float sd = sds[yValue, xValue];
                    float averageNeighbourSD = averageSDOfNeighbours;
                    // Adding 0.5 before the truncating cast rounds to the nearest whole value.
                    // Mean 1000, SD 100 and a neighbour average of 0.196 give 1019.6, plus 0.5 is
                    // 1020.1, which is stored as 1020.
                    colPixels[indexPixels] = (UInt16)(0.5 + (mean + averageNeighbourSD * sd));
                }
            }
        }

        /// <summary>
        /// Reads a mono mosaic through a pixel pointer that is disposed at the end of the using
        /// block, and writes the replacements into the four planes' RawArray. The statistics come
        /// from each plane's Stats property.
        /// </summary>
        unsafe public void RemoveHotPixels(IPixelList pixels, 
                                        IPixelList redPixels, 
                                        IPixelList green1Pixels, 
                                        IPixelList green2Pixels, 
                                        IPixelList bluePixels,
                                        bool hasExtraColumn)
        {// i.e. mono bayer image widths are odd that are to be converted 
            // to Colour bayer.
            using (IUShortPointer ptrPixels = pixels.CreatePixelPointer())
            {
                // Times the stages between RecordTime calls; none of its calls take pixel data.
                MethodTimer mt = new MethodTimer();

                UInt16* monoPixels = ptrPixels.Pointer;
                UInt16[] redRaw = redPixels.RawArray;
                UInt16[] green1Raw = green1Pixels.RawArray;
                UInt16[] green2Raw = green2Pixels.RawArray;
                UInt16[] blueRaw = bluePixels.RawArray;
                int colourWidth = 2 * redPixels.Width;
                int colourHeight = 2 * redPixels.Height;
                int sizeColour = colourWidth * colourHeight;

                Init(colourWidth, colourHeight);

                mt.RecordTime();

                IStats red = redPixels.Stats;
                IStats green1 = green1Pixels.Stats;
                IStats green2 = green2Pixels.Stats;
                IStats blue = bluePixels.Stats;

                mt.RecordTime();

                // run through image, find mean, sd, mark outliers etc... add to possibles list
                float meanRed = (float)red.Mean;
                float meanGreen1 = (float)green1.Mean;
                float meanGreen2 = (float)green2.Mean;
                float meanBlue = (float)blue.Mean;

                float sdRed = (float)red.SD;
                float sdGreen1 = (float)green1.SD;
                float sdGreen2 = (float)green2.SD;
                float sdBlue = (float)blue.SD;

                if (sdRed == 0 || sdGreen1 == 0 || sdGreen2 == 0 || sdBlue == 0)
                {
                    return;
                }

                // 1 / sdXXX to save division at each pixel.
                float sdReciprocalRed = 1 / sdRed;
                float sdReciprocalGreen1 = 1 / sdGreen1;
                float sdReciprocalGreen2 = 1 / sdGreen2;
                float sdReciprocalBlue = 1 / sdBlue;

                
                // Row stride of the mono buffer: colourWidth, or one more when the extra column is
                // present. The SD buffer always uses colourWidth.
                int colMonoWidth = colourWidth;
                if (hasExtraColumn)
                {
                    colMonoWidth++;
                }
                int halfColMonoWidth = colourWidth / 2;
                int halfColMonoHeight = colourHeight / 2;

                mt.RecordTime();

                // Four mono indices and four SD indices track the pixels of one 2x2 block in step.
                // With colourWidth 4 and an extra column (stride 5), the first block reads mono 0,
                // 1, 5, 6 and writes SD 0, 1, 4, 5. After two blocks the mono indices are 4, 5, 9,
                // 10; the extra column makes them 5, 6, 10, 11, and the row skip gives 10, 11, 15,
                // 16, the start of mono row 2. The SD indices go to 8, 9, 12, 13.
                int indexMonoPixels = 0;
                int indexMonoPixelP1 = 1;
                int index2MonoPixelP1 = colMonoWidth;
                int index2MonoPixelP1P1 = colMonoWidth + 1;

                int indexColPixels = 0;
                int indexColPixelP1 = 1;
                int index2ColPixelP1 = colourWidth;
                int index2ColPixelP1P1 = colourWidth + 1;

                for (int yCol = 0; yCol < halfColMonoHeight; yCol++)
                { 
                    for (int xCol = 0; xCol < halfColMonoWidth; xCol++)
                    { 
                        sdPixels[indexColPixels] = (monoPixels[indexMonoPixels] - meanRed) * sdReciprocalRed;
                        sdPixels[indexColPixelP1] = (monoPixels[indexMonoPixelP1] - meanGreen1) * sdReciprocalGreen1;
                        sdPixels[index2ColPixelP1] = (monoPixels[index2MonoPixelP1] - meanGreen2) * sdReciprocalGreen2;
                        sdPixels[index2ColPixelP1P1] = (monoPixels[index2MonoPixelP1P1] - meanBlue) * sdReciprocalBlue;

                        indexColPixels += 2;
                        indexColPixelP1 += 2;
                        index2ColPixelP1 += 2;
                        index2ColPixelP1P1 += 2;

                        indexMonoPixels += 2;
                        indexMonoPixelP1 += 2;
                        index2MonoPixelP1 += 2;
                        index2MonoPixelP1P1 += 2;
                    }
                    // Steps past the extra mono column, which has no place in the colour planes.
                    if (hasExtraColumn)
                    {
                        indexMonoPixels++;
                        indexMonoPixelP1++;
                        index2MonoPixelP1++;
                        index2MonoPixelP1P1++;
                    }

                    // Skip the second row of each 2x2 block.
                    indexMonoPixels += colMonoWidth;
                    indexMonoPixelP1 += colMonoWidth;
                    index2MonoPixelP1 += colMonoWidth;
                    index2MonoPixelP1P1 += colMonoWidth;

                    indexColPixels += colourWidth;
                    indexColPixelP1 += colourWidth;
                    index2ColPixelP1 += colourWidth;
                    index2ColPixelP1P1 += colourWidth;
                }

                mt.RecordTime();

                hotPixels.Clear(false);
                hotNeighbours.Clear();

                // Hotpixels on corners:
                CheckIfHotPixel(0, 0, 0, sdPixels[0], offsetArray[0, 0]);
                // The same [x class, y class] lookup as above: the top right corner uses [2, 0].
                CheckIfHotPixel(colourWidth - 1, 0, colourWidth - 1, sdPixels[colourWidth - 1], offsetArray[2, 0]);
                CheckIfHotPixel(0, colourHeight - 1, sizeColour - colourWidth, sdPixels[sizeColour - colourWidth], offsetArray[0, 2]);
                CheckIfHotPixel(colourWidth - 1, colourHeight - 1, sizeColour - 1, sdPixels[sizeColour - 1], offsetArray[2, 2]);

                // (rest) Hotpixels on lat row (top and bottom rows)
                int indexBottomRow = sizeColour - colourWidth;
                for (int x = 1; x < colourWidth - 1; x++)
                {
                    // Hotpixels on top row:     
                    CheckIfHotPixel(x, 0, x, sdPixels[x], offsetArray[1, 0]);

                    // Hotpixels on bottom row:     
                    CheckIfHotPixel(x, colourHeight - 1, indexBottomRow + x, sdPixels[indexBottomRow + x], offsetArray[1, 2]);
                }

                // (rest) Hotpixels on left and right columns (bar corners)
                int indexArrayLeft = colourWidth;
                int indexArrayRight = colourWidth + colourWidth - 1;
                for (int y = 1; y < colourHeight - 1; y++)
                {
                    // Hotpixels on left:     
                    CheckIfHotPixel(0, y, indexArrayLeft, sdPixels[indexArrayLeft], offsetArray[0, 1]);

                    // Hotpixels on right:     
                    CheckIfHotPixel(colourWidth - 1, y, indexArrayRight, sdPixels[indexArrayRight], offsetArray[2, 1]);

                    indexArrayLeft += colourWidth;
                    indexArrayRight += colourWidth;
                }

                // (rest) Hotpixels on middle:
                IArray<int> offsetMiddle = offsetArray[1, 1];
                for (int y = 1; y < colourHeight - 1; y++)
                {
                    // index is incremented before use, so at x = 1 it points at y × colourWidth +
                    // 1.
                    int indexStartArray = y * colourWidth;
                    for (int x = 1; x < colourWidth - 1; x++)
                    {
                        indexStartArray++;

                        float pixSD = sdPixels[indexStartArray];

                        if (pixSD < nmrSD)
                        {
                            continue;
                        }

                        CheckIfHotPixel(x, y, indexStartArray, pixSD, offsetMiddle);
                    }
                }

                // Replace hotpixels:
                float[,] means = new float[2, 2];
                // Same [y % 2, x % 2] order as the SD pass above.
                means[0, 0] = (float)red.Mean;
                means[0, 1] = (float)green1.Mean;
                means[1, 0] = (float)green2.Mean;
                means[1, 1] = (float)blue.Mean;

                float[,] sds = new float[2, 2];
                sds[0, 0] = (float)red.SD;
                sds[0, 1] = (float)green1.SD;
                sds[1, 0] = (float)green2.SD;
                sds[1, 1] = (float)blue.SD;

                int widthRaw = redPixels.Width;

                mt.RecordTime();

                foreach (HotPixel hotPixel in hotPixels.SimpleArray)
                {
                    int x = hotPixel.X;
                    int y = hotPixel.Y;

                    float averageSDOfNeighbours = hotPixel.AverageNeighbourSD;

                    int xValue = x % 2;
                    int yValue = y % 2;
                    // The block position picks the plane and x / 2, y / 2 the pixel within it;
                    // widthRaw is the plane width.
                    UInt16[] outputPix = yValue == 0 ? (xValue == 0 ? redRaw : green1Raw) : (xValue == 0 ? green2Raw : blueRaw);
                    int xCol = x / 2;
                    int yCol = y / 2;

                    int indexPixels = yCol * widthRaw + xCol;
                    float mean = means[yValue, xValue];
                    float sd = sds[yValue, xValue];
                    float averageNeighbourSD = averageSDOfNeighbours;
                    // Rounds to the nearest value by adding 0.5 before the truncating cast.
                    outputPix[indexPixels] = (UInt16)(0.5 + (mean + averageNeighbourSD * sd));
                }

                mt.Print("HotPixelRemoverDebayer");
            }
        }

        /// <summary>
        /// Applies the same isolation tests as above: with no hot neighbours the pixel must stand
        /// nmrSD × SD above its neighbours' mean, with one or two each must have few hot neighbours
        /// of its own, and with three or more it is left alone. A hot pixel is stored with its own
        /// SD, the mean of its non-hot neighbours as the replacement level, and its offset set.
        /// </summary>
        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (sdPixels[iPixel] < nmrSD)
            {
                return;
            }
            // nh holds the centre's neighbour statistics. Later neighbour-of-neighbour searches
            // overwrite hotNeighbours but not nh, so the recorded mean comes from this search.
            IStats nh = FindHotNeighbours(x, y, iPixel, sd, offsets);
            if (hotNeighbours.Count == 0)
            {
                if (sd < nh.Mean + nmrSD * nh.SD)
                { // not hot out of surrounding, therefore a bright star??
                    return;
                }
                hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)nh.Mean, offsets));
                return;
            }
            if (hotNeighbours.Count == 1)
            {
                // Either 
                // a) a star/planet, or 
                // b) a bright hot pixel with a single neighbour that exceeds the NMR SD threshold.
                // Check nh(s)
                FindHotNeighboursOfNeighbour(hotNeighbours[0]);
                // hotNeighbours now holds the neighbour's own hot neighbours, judged against 0.3 ×
                // the neighbour's SD; the centre pixel can be among them.
                if (hotNeighbours.Count <= 1)
                {
                    // definite hot pixel
                    hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)nh.Mean, offsets));
                    return;
                }

                // More hotpixels appeared in check:
                // * 'possible' cluster, probably star or planet
            }
            else if (hotNeighbours.Count == 2)
            {
                // Both are copied first because the first neighbour search clears hotNeighbours.
                HotPixel nh1 = hotNeighbours[0];
                HotPixel nh2 = hotNeighbours[1];
                FindHotNeighboursOfNeighbour(nh1);
                if (hotNeighbours.Count <= 2)
                {
                    // maybe hot pixel
                    FindHotNeighboursOfNeighbour(nh2);
                    if (hotNeighbours.Count <= 2)
                    {
                        // definite hot pixel
                        hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)nh.Mean, offsets));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Neighbours above 0.3 × the centre SD go into hotNeighbours (cleared first), with x and y
        /// recovered as iHn % width and iHn / width; the rest feed the returned statistics. For
        /// example, sd 5.0 gives a threshold of 1.5.
        /// </summary>
        private IStats FindHotNeighbours(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            hotNeighbours.Clear();
            float hnSD = 0.3f * sd;
            Stats nhStats = new Stats();
            foreach (int offset in offsets)
            {
                int iHn = iPixel + offset;
                float hn_sd =sdPixels[iHn];
                if (hn_sd > hnSD)
                {
                    hotNeighbours.Add(new HotPixel(iHn % width, iHn / width, hn_sd, 0, offsets), true);
                }
                else
                {
                    nhStats.AddData(hn_sd);
                }
            }
            return nhStats;
        }

        /// <summary>
        /// Classes the neighbour's x and y as 0, 1 or 2 and rebuilds its index as Y × width + X, so
        /// its search uses the offset set for its own position rather than the centre's. For
        /// example, with width 8, X 7 and Y 1 give offsetArray[2, 1].
        /// </summary>
        private void FindHotNeighboursOfNeighbour(HotPixel hp)
        {
            int offsetX = 0;
            int offsetY = 0;
            if (hp.X != 0)
            {
                if (hp.X == width - 1)
                {
                    offsetX = 2;
                }
                else
                {
                    offsetX = 1;
                }
            }
            if (hp.Y != 0)
            {
                if (hp.Y == height - 1)
                {
                    offsetY = 2;
                }
                else
                {
                    offsetY = 1;
                }
            }
            int index = hp.Y * width + hp.X;
            IArray<int> offsets = offsetArray[offsetX, offsetY];
            FindHotNeighbours(hp.X, hp.Y, index, hp.SD, offsets);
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
        #endregion


        #region "Properties"

        /// <summary>
        /// Returns the result field, whose contents the next RemoveHotPixels call clears and
        /// refills.
        /// </summary>
        public IArray<IHotPixel> HotPixels
        {
            get
            {
                return hotPixels;
            }
        }
        #endregion
    }
}
