/*
 * Unsafe pointer kernels for 16-bit image buffers. They copy data, convert between ushort and
 * float, map pixels through byte tables to 8-bit grey or packed BGR, count per-value histograms
 * and group them into buckets, and rebuild a full image from a 2x2 colour-filter mosaic. None of
 * them checks bounds or allocates, so the caller owns every buffer and must size it. For the
 * mosaic, IxsalinFastDebayerSetRawPixel places one site's samples first.
 * IxsalinFastDebayerInterpolateRows and IxsalinFastDebayerInterpolateColumns read only those
 * samples, and IxsalinFastDebayerInterpolateCentres reads what those two write, so it runs last.
 */
using System.Runtime.InteropServices;

internal class FastPixelKernels
{
    /// <summary>
    /// Copies nByte bytes. The destination capacity passed to MemoryCopy is nByte itself, so the
    /// caller must guarantee that both blocks hold at least that many bytes.
    /// </summary>
    internal unsafe static void IxsalinFastByteCopy(byte* source, byte* destination, int nByte)
    {
        System.Buffer.MemoryCopy(source, destination, nByte, nByte);
    }

    internal unsafe static void IxsalinFastPixelCopy(ushort* source, ushort* destination, int nPixel)
    {
        // The byte count is formed in long because int arithmetic would overflow for nPixel * 2
        // once nPixel passes 1,073,741,823. Each pixel is two bytes, so 1000 pixels copy 2000
        // bytes.
        System.Buffer.MemoryCopy(source, destination, (long)nPixel * sizeof(ushort), (long)nPixel * sizeof(ushort));
    }

    /// <summary>
    /// Widens each 16-bit pixel to float. Every value from 0 to 65535 is exactly representable in
    /// float, so nothing is lost. A zero or negative nPixel leaves both loops idle.
    /// </summary>
    internal unsafe static void IxsalinFastPixelToFloat(ushort* source, float* destination, int nPixel)
    {
        int blockCount = nPixel / 10;
        // The loop is unrolled by ten, and both pointers are advanced after each block so the tail
        // loop indexes from zero. For nPixel = 23 this gives 2 blocks of 10 and a tail of 3.
        for (int block = 0; block < blockCount; block++)
        {
            destination[0] = source[0];
            destination[1] = source[1];
            destination[2] = source[2];
            destination[3] = source[3];
            destination[4] = source[4];
            destination[5] = source[5];
            destination[6] = source[6];
            destination[7] = source[7];
            destination[8] = source[8];
            destination[9] = source[9];
            destination += 10;
            source += 10;
        }
        int remaining = nPixel - blockCount * 10;
        for (int index = 0; index < remaining; index++)
        {
            destination[index] = source[index];
        }
    }

    /// <summary>
    /// Narrows floats back to 16-bit pixels. Each value passes through double and uint before it is
    /// cut to ushort, so the fraction is dropped toward zero. Results match the input only for
    /// values from 0 to 65535.
    /// </summary>
    internal unsafe static void IxsalinFastFloatToPixel(float* source, ushort* destination, int nPixel, [MarshalAs(UnmanagedType.U1)] bool round)
    {
        int blockCount = nPixel / 10;
        int remaining = nPixel - blockCount * 10;
        // With round set, 0.5 is added before truncating, which rounds halves upward for
        // non-negative input: 2.4 becomes 2.9 and then 2, while 2.5 becomes 3.0 and then 3.
        // Without round, 2.9 simply becomes 2.
        if (round)
        {
            for (int block = 0; block < blockCount; block++)
            {
                destination[0] = (ushort)(uint)(source[0] + 0.5);
                destination[1] = (ushort)(uint)(source[1] + 0.5);
                destination[2] = (ushort)(uint)(source[2] + 0.5);
                destination[3] = (ushort)(uint)(source[3] + 0.5);
                destination[4] = (ushort)(uint)(source[4] + 0.5);
                destination[5] = (ushort)(uint)(source[5] + 0.5);
                destination[6] = (ushort)(uint)(source[6] + 0.5);
                destination[7] = (ushort)(uint)(source[7] + 0.5);
                destination[8] = (ushort)(uint)(source[8] + 0.5);
                destination[9] = (ushort)(uint)(source[9] + 0.5);
                destination += 10;
                source += 10;
            }
            for (int index = 0; index < remaining; index++)
            {
                destination[index] = (ushort)(uint)(source[index] + 0.5);
            }
        }
        else
        {
            for (int block = 0; block < blockCount; block++)
            {
                destination[0] = (ushort)(uint)(double)source[0];
                destination[1] = (ushort)(uint)(double)source[1];
                destination[2] = (ushort)(uint)(double)source[2];
                destination[3] = (ushort)(uint)(double)source[3];
                destination[4] = (ushort)(uint)(double)source[4];
                destination[5] = (ushort)(uint)(double)source[5];
                destination[6] = (ushort)(uint)(double)source[6];
                destination[7] = (ushort)(uint)(double)source[7];
                destination[8] = (ushort)(uint)(double)source[8];
                destination[9] = (ushort)(uint)(double)source[9];
                destination += 10;
                source += 10;
            }
            for (int index = 0; index < remaining; index++)
            {
                destination[index] = (ushort)(uint)(double)source[index];
            }
        }
    }

    /// <summary>
    /// Maps each 16-bit pixel to a byte through a table indexed by the pixel value. The lookup
    /// table therefore needs an entry for the largest value present, up to 65536 entries for
    /// full-range data. results receives length bytes, using the same ten-wide unrolling and tail
    /// as the float conversion.
    /// </summary>
    internal unsafe static void IxsalinFastLookup(ushort* original, byte* lookup, byte* results, int length)
    {
        int blockCount = length / 10;
        for (int block = 0; block < blockCount; block++)
        {
            results[0] = lookup[original[0]];
            results[1] = lookup[original[1]];
            results[2] = lookup[original[2]];
            results[3] = lookup[original[3]];
            results[4] = lookup[original[4]];
            results[5] = lookup[original[5]];
            results[6] = lookup[original[6]];
            results[7] = lookup[original[7]];
            results[8] = lookup[original[8]];
            results[9] = lookup[original[9]];
            results += 10;
            original += 10;
        }
        int remaining = length - blockCount * 10;
        for (int index = 0; index < remaining; index++)
        {
            results[index] = lookup[original[index]];
        }
    }

    /// <summary>
    /// Builds a packed output of three bytes per pixel, in the order blue, green, red, with each
    /// channel passed through its own table. results must hold 3 * length bytes, and each table
    /// must cover its channel's largest value. No row padding is inserted.
    /// </summary>
    internal unsafe static void IxsalinFastLookupColour(ushort* redPixels, ushort* greenPixels, ushort* bluePixels, byte* redlookup, byte* greenlookup, byte* bluelookup, byte* results, int length)
    {
        for (int index = 0; index < length; index++)
        {
            results[0] = bluelookup[bluePixels[index]];
            results[1] = greenlookup[greenPixels[index]];
            results[2] = redlookup[redPixels[index]];
            results += 3;
        }
    }

    /// <summary>
    /// Increments the count for each pixel's value, so result needs one int per possible value.
    /// Counts are added to whatever result already holds. The caller must clear it for a fresh
    /// histogram, or can call repeatedly to accumulate several buffers.
    /// </summary>
    internal unsafe static void IxsalinFastCalcPixelValues(int nPixel, ushort* pixels, int* result)
    {
        int remaining = nPixel % 100;
        int blockCount = nPixel / 100;
        // Unrolled by 100. With nPixel = 250 there are 2 blocks, and the tail loop handles the
        // last 50 through the advanced pointer.
        for (int block = 0; block < blockCount; block++)
        {
            result[pixels[0]]++;
            result[pixels[1]]++;
            result[pixels[2]]++;
            result[pixels[3]]++;
            result[pixels[4]]++;
            result[pixels[5]]++;
            result[pixels[6]]++;
            result[pixels[7]]++;
            result[pixels[8]]++;
            result[pixels[9]]++;
            result[pixels[10]]++;
            result[pixels[11]]++;
            result[pixels[12]]++;
            result[pixels[13]]++;
            result[pixels[14]]++;
            result[pixels[15]]++;
            result[pixels[16]]++;
            result[pixels[17]]++;
            result[pixels[18]]++;
            result[pixels[19]]++;
            result[pixels[20]]++;
            result[pixels[21]]++;
            result[pixels[22]]++;
            result[pixels[23]]++;
            result[pixels[24]]++;
            result[pixels[25]]++;
            result[pixels[26]]++;
            result[pixels[27]]++;
            result[pixels[28]]++;
            result[pixels[29]]++;
            result[pixels[30]]++;
            result[pixels[31]]++;
            result[pixels[32]]++;
            result[pixels[33]]++;
            result[pixels[34]]++;
            result[pixels[35]]++;
            result[pixels[36]]++;
            result[pixels[37]]++;
            result[pixels[38]]++;
            result[pixels[39]]++;
            result[pixels[40]]++;
            result[pixels[41]]++;
            result[pixels[42]]++;
            result[pixels[43]]++;
            result[pixels[44]]++;
            result[pixels[45]]++;
            result[pixels[46]]++;
            result[pixels[47]]++;
            result[pixels[48]]++;
            result[pixels[49]]++;
            result[pixels[50]]++;
            result[pixels[51]]++;
            result[pixels[52]]++;
            result[pixels[53]]++;
            result[pixels[54]]++;
            result[pixels[55]]++;
            result[pixels[56]]++;
            result[pixels[57]]++;
            result[pixels[58]]++;
            result[pixels[59]]++;
            result[pixels[60]]++;
            result[pixels[61]]++;
            result[pixels[62]]++;
            result[pixels[63]]++;
            result[pixels[64]]++;
            result[pixels[65]]++;
            result[pixels[66]]++;
            result[pixels[67]]++;
            result[pixels[68]]++;
            result[pixels[69]]++;
            result[pixels[70]]++;
            result[pixels[71]]++;
            result[pixels[72]]++;
            result[pixels[73]]++;
            result[pixels[74]]++;
            result[pixels[75]]++;
            result[pixels[76]]++;
            result[pixels[77]]++;
            result[pixels[78]]++;
            result[pixels[79]]++;
            result[pixels[80]]++;
            result[pixels[81]]++;
            result[pixels[82]]++;
            result[pixels[83]]++;
            result[pixels[84]]++;
            result[pixels[85]]++;
            result[pixels[86]]++;
            result[pixels[87]]++;
            result[pixels[88]]++;
            result[pixels[89]]++;
            result[pixels[90]]++;
            result[pixels[91]]++;
            result[pixels[92]]++;
            result[pixels[93]]++;
            result[pixels[94]]++;
            result[pixels[95]]++;
            result[pixels[96]]++;
            result[pixels[97]]++;
            result[pixels[98]]++;
            result[pixels[99]]++;
            pixels += 100;
        }
        for (int index = 0; index < remaining; index++)
        {
            result[*pixels]++;
            pixels++;
        }
    }

    /// <summary>
    /// Groups a per-value count table, laid out as IxsalinFastCalcPixelValues fills it, into
    /// nBucket buckets of bucketSize consecutive values. It overwrites buckets rather than adding
    /// to it, and pixelCount must hold nBucket * bucketSize ints. start and end receive the first
    /// value of the first and last non-empty bucket. They are written only when such a bucket
    /// exists; otherwise they keep their old contents and isValid is false.
    /// </summary>
    internal unsafe static void IxsalinFastPixelHistogramCalculate(int nBucket, int bucketSize, int* pixelCount, int* buckets, int* start, int* end, bool* isValid)
    {
        bool found = false;
        int first = 0;
        int* counts = pixelCount;
        for (int bucket = 0; bucket < nBucket; bucket++)
        {
            int evenSum = 0;
            int oddSum = 0;
            int lastValue = 0;
            int pairedCount = 0;
            // Sums the bucket two entries at a time into separate even and odd totals, with
            // pairCount equal to bucketSize / 2 rounded down. For bucketSize 5 this gives 2 pairs
            // covering entries 0 to 3, and entry 4 becomes lastValue below. For bucketSize 1 no
            // pairs are summed and lastValue carries the single entry.
            if (bucketSize >= 2)
            {
                int pairCount = (bucketSize - 2) / 2 + 1;
                for (int pair = 0; pair < pairCount; pair++)
                {
                    evenSum += counts[pair * 2];
                    oddSum += counts[pair * 2 + 1];
                }
                pairedCount = pairCount * 2;
            }
            if (pairedCount < bucketSize)
            {
                lastValue = counts[pairedCount];
            }
            int total = oddSum + evenSum + lastValue;
            buckets[bucket] = total;
            // end moves forward with every non-empty bucket, while start stays fixed at the first
            // one. With bucketSize 16 and only buckets 3 and 10 non-empty, start is 48 and end is
            // 160.
            if (total != 0)
            {
                *end = first;
                if (!found)
                {
                    *start = first;
                    found = true;
                }
            }
            first += bucketSize;
            // With bucketSize 0 nothing is read and counts never advances, so every bucket totals
            // zero.
            counts += bucketSize;
        }
        *isValid = found;
    }

    /// <summary>
    /// Counts the pixels of a w-wide row-major image into buckets of bucketSize values. It skips
    /// wMargin columns at each side and hMargin rows at the top and bottom. Counts are added to
    /// results without clearing, and results needs an entry for every pixel / bucketSize that can
    /// occur.
    /// </summary>
    internal unsafe static void IxsalinFastPixelHistogramMarginCalculate(int bucketSize, int w, int h, int wMargin, int hMargin, ushort* pixels, int* results)
    {
        int rowSkip = wMargin * 2;
        int rows = h - hMargin * 2;
        int columns = w - rowSkip;
        // Starts at row hMargin, column wMargin. For w = 100, h = 80, wMargin = 5 and hMargin = 4,
        // the start offset is 405 and 72 rows of 90 columns are read. After each row the pointer
        // sits at column 95, and adding rowSkip of 10 lands on column 5 of the next row.
        pixels += hMargin * w + wMargin;
        // Sizes 8 and 16 use shifts by 3 and 4, which equal division for these unsigned values,
        // and are unrolled by ten. Any other size divides directly and must not be zero, because
        // int division by zero throws.
        switch (bucketSize)
        {
            case 8:
                {
                    int blockCount = columns / 10;
                    int remaining = columns % 10;
                    for (int row = 0; row < rows; row++)
                    {
                        for (int block = 0; block < blockCount; block++)
                        {
                            results[pixels[0] >> 3]++;
                            results[pixels[1] >> 3]++;
                            results[pixels[2] >> 3]++;
                            results[pixels[3] >> 3]++;
                            results[pixels[4] >> 3]++;
                            results[pixels[5] >> 3]++;
                            results[pixels[6] >> 3]++;
                            results[pixels[7] >> 3]++;
                            results[pixels[8] >> 3]++;
                            results[pixels[9] >> 3]++;
                            pixels += 10;
                        }
                        for (int index = 0; index < remaining; index++)
                        {
                            results[*pixels >> 3]++;
                            pixels++;
                        }
                        pixels += rowSkip;
                    }
                    break;
                }
            case 16:
                {
                    int blockCount = columns / 10;
                    int remaining = columns % 10;
                    for (int row = 0; row < rows; row++)
                    {
                        for (int block = 0; block < blockCount; block++)
                        {
                            results[pixels[0] >> 4]++;
                            results[pixels[1] >> 4]++;
                            results[pixels[2] >> 4]++;
                            results[pixels[3] >> 4]++;
                            results[pixels[4] >> 4]++;
                            results[pixels[5] >> 4]++;
                            results[pixels[6] >> 4]++;
                            results[pixels[7] >> 4]++;
                            results[pixels[8] >> 4]++;
                            results[pixels[9] >> 4]++;
                            pixels += 10;
                        }
                        for (int index = 0; index < remaining; index++)
                        {
                            results[*pixels >> 4]++;
                            pixels++;
                        }
                        pixels += rowSkip;
                    }
                    break;
                }
            default:
                {
                    for (int row = 0; row < rows; row++)
                    {
                        for (int column = 0; column < columns; column++)
                        {
                            results[*pixels / bucketSize]++;
                            pixels++;
                        }
                        pixels += rowSkip;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Copies one of the four sites of each 2x2 mosaic cell from the raw frame into result at the
    /// same position, leaving the other three untouched. isOddRow and isOddColumn pick the site: in
    /// each buffer the row flag offsets by one whole row and the column flag by one pixel.
    /// </summary>
    internal unsafe static void IxsalinFastDebayerSetRawPixel(ushort* result, ushort* rawPixel, [MarshalAs(UnmanagedType.U1)] bool isOddRow, [MarshalAs(UnmanagedType.U1)] bool isOddColumn, int rawWidth, int finalWidth, int finalHeight, int xGap)
    {
        int columnOffset = isOddColumn ? 1 : 0;
        rawPixel += (isOddRow ? rawWidth : 0) + columnOffset;
        result += (isOddRow ? finalWidth : 0) + columnOffset;
        int halfWidth = finalWidth >> 1;
        int halfHeight = finalHeight >> 1;
        // Each row takes halfWidth samples, one from every second pixel. The unrolled block moves
        // 10 samples, or 20 pixels, at a time.
        int blockCount = halfWidth / 10;
        int remaining = halfWidth - blockCount * 10;
        int rawStride = rawWidth + xGap;
        for (int row = 0; row < halfHeight; row++)
        {
            for (int block = 0; block < blockCount; block++)
            {
                result[0] = rawPixel[0];
                result[2] = rawPixel[2];
                result[4] = rawPixel[4];
                result[6] = rawPixel[6];
                result[8] = rawPixel[8];
                result[10] = rawPixel[10];
                result[12] = rawPixel[12];
                result[14] = rawPixel[14];
                result[16] = rawPixel[16];
                result[18] = rawPixel[18];
                result += 20;
                rawPixel += 20;
            }
            for (int index = 0; index < remaining; index++)
            {
                *result = *rawPixel;
                result += 2;
                rawPixel += 2;
            }
            // For each row pair, raw moves 2 * halfWidth + rawWidth + xGap. This lands on the same
            // site two raw rows down only when the total equals 2 * rawWidth. For rawWidth 4000
            // and finalWidth 3990, xGap must be 10, giving 3990 + 4000 + 10 = 8000.
            rawPixel += rawStride;
            // result likewise moves 2 * halfWidth + finalWidth, which is two output rows when
            // finalWidth is even.
            result += finalWidth;
        }
    }

    /// <summary>
    /// Works on the rows whose parity rowIsOdd gives. It fills the pixels between the samples
    /// IxsalinFastDebayerSetRawPixel placed with the same flags, using the mean of the left and
    /// right neighbours. Target columns have the opposite parity to columnIsOdd, and a target at a
    /// row edge has only one neighbour and copies it.
    /// </summary>
    internal unsafe static void IxsalinFastDebayerInterpolateRows(ushort* result, int width, int height, [MarshalAs(UnmanagedType.U1)] bool rowIsOdd, [MarshalAs(UnmanagedType.U1)] bool columnIsOdd)
    {
        ushort* target = result + (rowIsOdd ? width : 0) + (columnIsOdd ? 0 : 1);
        ushort* left = target - 1;
        ushort* right = target + 1;
        // Per row, width / 2 - 1 gaps have neighbours on both sides. For width 8 with columnIsOdd
        // clear, targets 1, 3 and 5 are averaged and column 7 copies column 6.
        int count = width / 2 - 1;
        int blockCount = count / 10;
        int remaining = count - blockCount * 10;
        int rows = height / 2;
        for (int row = 0; row < rows; row++)
        {
            // When the known samples are in odd columns, column 0 has nothing on its left, so it
            // takes its right neighbour. left points one before the target here but is not read.
            if (columnIsOdd)
            {
                *target = *right;
                left += 2;
                right += 2;
                target += 2;
            }
            for (int block = 0; block < blockCount; block++)
            {
                // The sum is formed in int, so two 16-bit values cannot overflow before the shift.
                // The shift truncates, so 3 and 6 give 4.
                target[0] = (ushort)((right[0] + left[0]) >> 1);
                target[2] = (ushort)((right[2] + left[2]) >> 1);
                target[4] = (ushort)((right[4] + left[4]) >> 1);
                target[6] = (ushort)((right[6] + left[6]) >> 1);
                target[8] = (ushort)((right[8] + left[8]) >> 1);
                target[10] = (ushort)((right[10] + left[10]) >> 1);
                target[12] = (ushort)((right[12] + left[12]) >> 1);
                target[14] = (ushort)((right[14] + left[14]) >> 1);
                target[16] = (ushort)((right[16] + left[16]) >> 1);
                target[18] = (ushort)((right[18] + left[18]) >> 1);
                left += 20;
                right += 20;
                target += 20;
            }
            for (int index = 0; index < remaining; index++)
            {
                *target = (ushort)((*right + *left) >> 1);
                left += 2;
                right += 2;
                target += 2;
            }
            if (!columnIsOdd)
            {
                *target = *left;
                left += 2;
                right += 2;
                target += 2;
            }
            // After 2 * (count + 1) = width steps along the row, adding width skips the row of the
            // other parity.
            left += width;
            right += width;
            target += width;
        }
    }

    /// <summary>
    /// Works on rows of the opposite parity to rowIsOdd and on columns of the parity columnIsOdd
    /// gives. Each pixel gets the mean of the samples directly above and below it. The edge row
    /// with only one neighbour copies that neighbour: row 0 when rowIsOdd is set, the last row
    /// otherwise.
    /// </summary>
    internal unsafe static void IxsalinFastDebayerInterpolateColumns(ushort* result, int width, int height, [MarshalAs(UnmanagedType.U1)] bool rowIsOdd, [MarshalAs(UnmanagedType.U1)] bool columnIsOdd)
    {
        ushort* target = result + (rowIsOdd ? 0 : width) + (columnIsOdd ? 1 : 0);
        ushort* above = target - width;
        ushort* below = target + width;
        // height / 2 - 1 rows have neighbours on both sides. For width 6 and height 4, with
        // rowIsOdd set and columnIsOdd clear, row 0 copies row 1 at columns 0, 2 and 4, and row 2
        // averages rows 1 and 3.
        int rows = height / 2 - 1;
        int columns = width / 2;
        // With the known rows odd, row 0 copies from row 1, and edgeCount is width / 2 rounded up.
        // above is not moved in the edge loop. The steps after it leave target on row 2, above on
        // row 1 and below on row 3, all at the starting column.
        if (rowIsOdd)
        {
            if (0 < width)
            {
                int edgeCount = (width - 1) / 2 + 1;
                for (int index = 0; index < edgeCount; index++)
                {
                    *target = *below;
                    target += 2;
                    below += 2;
                }
            }
            above += width * 2;
            below += width;
            target += width;
        }
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                *target = (ushort)(uint)((*below + *above) * 0.5);
                target += 2;
                below += 2;
                above += 2;
            }
            target += width;
            below += width;
            above += width;
        }
        // With the known rows even, the last odd row has no row below it and copies the row above.
        if (!rowIsOdd && 0 < width)
        {
            int edgeCount = (width - 1) / 2 + 1;
            for (int index = 0; index < edgeCount; index++)
            {
                *target = *above;
                target += 2;
                above += 2;
            }
        }
    }

    /// <summary>
    /// Fills the remaining site of each 2x2 cell, whose row and column both differ from the flags.
    /// Its left and right neighbours are written by IxsalinFastDebayerInterpolateColumns and its up
    /// and down neighbours by IxsalinFastDebayerInterpolateRows for the same flags. Positions are
    /// int offsets into result rather than moving pointers.
    /// </summary>
    internal unsafe static void IxsalinFastDebayerInterpolateCentres(ushort* result, int width, int height, [MarshalAs(UnmanagedType.U1)] bool rowIsOdd, [MarshalAs(UnmanagedType.U1)] bool columnIsOdd)
    {
        int centre = columnIsOdd ? 0 : 1;
        if (!rowIsOdd)
        {
            centre += width;
        }
        // Interior sites get the mean of four neighbours. Along the border one or two neighbours
        // are missing, and the mean of those present is used, truncated toward zero.
        int inner = width - 2;
        int rows = height - 2;
        int left = centre - 1;
        int right = centre + 1;
        int up = centre - width;
        int down = centre + width;
        // With the known rows odd, row 0 has no row above, so its sites use down plus right and/or
        // left. up is not read here, so it is moved past the row in one step to stay aligned.
        if (rowIsOdd)
        {
            if (columnIsOdd)
            {
                result[centre] = (ushort)(uint)((result[down] + result[right]) * 0.5);
                left += 2;
                right += 2;
                up += 2;
                down += 2;
                centre += 2;
            }
            if (0 < inner)
            {
                // inner counts the columns between the two borders, and count is half of it
                // rounded up. For width 6 with columnIsOdd clear, columns 1 and 3 take this path.
                // Column 5 lacks a right neighbour and is handled below with left only.
                int count = (inner - 1) / 2 + 1;
                up += count * 2;
                for (int index = 0; index < count; index++)
                {
                    result[centre] = (ushort)(uint)((result[down] + result[right] + result[left]) * 0.33333331346511841);
                    left += 2;
                    right += 2;
                    down += 2;
                    centre += 2;
                }
            }
            if (!columnIsOdd)
            {
                result[centre] = (ushort)(uint)((result[down] + result[left]) * 0.5);
                left += 2;
                right += 2;
                up += 2;
                down += 2;
                centre += 2;
            }
            left += width;
            right += width;
            up += width;
            down += width;
            centre += width;
        }
        // These rows have both an upper and a lower neighbour. For width 6 and height 4 with both
        // flags clear, only row 1 runs here. Row 3 is handled after the loop using up, left and
        // right.
        if (0 < rows)
        {
            int rowCount = (rows - 1) / 2 + 1;
            for (int row = 0; row < rowCount; row++)
            {
                if (columnIsOdd)
                {
                    result[centre] = (ushort)(uint)((result[down] + result[up] + result[right]) * 0.33333331346511841);
                    left += 2;
                    right += 2;
                    up += 2;
                    down += 2;
                    centre += 2;
                }
                if (0 < inner)
                {
                    int count = (inner - 1) / 2 + 1;
                    for (int index = 0; index < count; index++)
                    {
                        result[centre] = (ushort)((result[down] + result[up] + result[right] + result[left]) >> 2);
                        left += 2;
                        right += 2;
                        up += 2;
                        down += 2;
                        centre += 2;
                    }
                }
                if (!columnIsOdd)
                {
                    result[centre] = (ushort)(uint)((result[down] + result[up] + result[left]) * 0.33333331346511841);
                    left += 2;
                    right += 2;
                    up += 2;
                    down += 2;
                    centre += 2;
                }
                left += width;
                right += width;
                up += width;
                down += width;
                centre += width;
            }
        }
        // With the known rows even, the last row has no row below, so its sites use up with left
        // and/or right. The corner at the end of that row uses only up and left.
        if (!rowIsOdd)
        {
            if (columnIsOdd)
            {
                result[centre] = (ushort)(uint)((result[up] + result[right]) * 0.5);
                left += 2;
                right += 2;
                up += 2;
                centre += 2;
            }
            if (0 < inner)
            {
                int count = (inner - 1) / 2 + 1;
                for (int index = 0; index < count; index++)
                {
                    result[centre] = (ushort)(uint)((result[up] + result[left] + result[right]) * 0.33333331346511841);
                    left += 2;
                    up += 2;
                    right += 2;
                    centre += 2;
                }
            }
            if (!columnIsOdd)
            {
                result[centre] = (ushort)(uint)((result[up] + result[left]) * 0.5);
            }
        }
    }
}
