/*
 * Helpers for a row-major ushort pixel buffer in which index iData sits at row iData / width and
 * column iData % width, with nPixel the total count. The neighbour methods sort a pixel into top
 * row, bottom row, first column, last column or interior, and read only the neighbours that exist.
 * ObtainNeighbours and the first ObtainOrderedNeighbours use four-connected neighbours, and the
 * overloads that fill a caller's OrderedArray use eight-connected ones. The averaging methods
 * build on ObtainNeighbours. The remaining methods copy buffers through disposable pointer
 * wrappers, crop a buffer, and interleave colour planes into a two-by-two mosaic.
 */
using Ixsalin.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Image
{
    /// <summary>
    /// Static helpers only; the class holds no state between calls.
    /// </summary>
    public class PixelListHelper
    {
        /// <summary>
        /// Collects the up, down, left and right neighbours that lie inside the image into a new
        /// OrderedArray. Corners give two values, other edge pixels three and interior pixels four.
        /// For example, width 4, nPixel 12 and iData 5 yields the values at 1, 9, 4 and 6. The
        /// branches assume the image has at least two rows and two columns.
        /// </summary>
        public static IArray<ushort> ObtainOrderedNeighbours(ushort[] pixels, int iData, int width, int height, int nPixel)
        {
            // The comparer returns Larger when i > j and Smaller in every other case, so two equal
            // values are reported as Smaller rather than as a tie.
            var results = new OrderedArray<ushort>(new Func<ushort, ushort, InEquality>(
                (i, j) =>
                {
                    if (i > j)
                    {
                        return InEquality.Larger;
                    }
                    return InEquality.Smaller;
                }));

            // First row: there is no neighbour above, so only left, right and below are read where
            // they exist.
            if (iData < width)
            {
                // Top-left corner: the right neighbour at 1 and the pixel below at width.
                if (iData == 0)
                {
                    results.AddRange(
                        pixels[1],
                        pixels[width]);
                }
                else if (iData == width - 1)
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + width]);
                }
                else
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData + width]);
                }
            }
            else if (iData >= nPixel - width)
            {
                // Last row (iData >= nPixel - width): there is nothing below. At the bottom-left
                // corner the right neighbour index nPixel - width + 1 equals iData + 1.
                if (iData == nPixel - width)
                {
                    results.AddRange(
                        pixels[nPixel - width + 1],
                        pixels[iData - width]);
                }
                else if (iData == nPixel - 1)
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData - width]);
                }
                else
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData - width]);
                }
            }
            else
            {
                // Not at the end, maybe start or end of row
                int iMod = iData % width;
                // Right start
                if (iMod == 0)
                {
                    // Inner rows: iData % width gives the column, so column 0 lacks a left
                    // neighbour and column width - 1 lacks a right one.
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData + width],
                        pixels[iData + 1]);
                }
                // Left end
                else if (iMod == width - 1)
                {
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData + width],
                        pixels[iData - 1]);
                }
                else // middle of row
                {
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData + width],
                        pixels[iData - 1],
                        pixels[iData + 1]);
                }
            }

            return results;
        }

        /// <summary>
        /// Eight-connected version that reuses a caller's OrderedArray and refills it with every
        /// neighbour, diagonals included, that lies inside the image. Corners give three values,
        /// edge pixels five and interior pixels eight. With width 4, nPixel 12 and iData 5, the
        /// values at 0, 1, 2, 4, 6, 8, 9 and 10 are added.
        /// </summary>
        public static void ObtainOrderedNeighbours(ushort[] pixels, int iData, int width, int height, int nPixel, OrderedArray<ushort> results)
        {
            if (results == null)
            {
                results = new OrderedArray<ushort>(new Func<ushort, ushort, InEquality>(
                (i, j) =>
                {
                    if (i > j)
                    {
                        return InEquality.Larger;
                    }
                    return InEquality.Smaller;
                }));
            }
            else
            {
                // Clearing first means values from the previous pixel never remain in the reused
                // array.
                results.Clear();
            }

            if (iData < width)
            {
                // Top-left corner: right, below and below-right.
                if (iData == 0)
                {
                    results.AddRange(
                        pixels[1],
                        pixels[width],
                        pixels[width + 1]);
                }
                else if (iData == width - 1)
                {
                    // Top-right corner, written with width instead of iData (here iData is width -
                    // 1): left at width - 2, below at 2 * width - 1 and below-left at 2 * width -
                    // 2.
                    results.AddRange(
                        pixels[width - 2],
                        pixels[width + width - 1],
                        pixels[width + width - 2]);
                }
                else
                {
                    // Rest of the first row: left, right and the three pixels of the row below.
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData + width],
                        pixels[iData + width - 1],
                        pixels[iData + width + 1]);
                }
            }
            else if (iData >= nPixel - width)
            {
                // Last row. The bottom-left corner takes right, above and above-right.
                if (iData == nPixel - width)
                {
                    results.AddRange(
                        pixels[nPixel - width + 1],
                        pixels[iData - width],
                        pixels[iData - width + 1]);
                }
                else if (iData == nPixel - 1)
                {
                    // Bottom-right corner, iData = nPixel - 1: left at nPixel - 2, above at nPixel
                    // - width - 1 and above-left at nPixel - width - 2.
                    results.AddRange(
                        pixels[nPixel - 2],
                        pixels[nPixel - width - 1],
                        pixels[nPixel - width - 2]);
                }
                else
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData - width - 1]);
                }
            }
            else
            {
                // Not at the end, maybe start or end of row
                int iMod = iData % width;
                // Right start
                if (iMod == 0)
                {
                    // Column 0 of an inner row: the five neighbours above, above-right, right,
                    // below and below-right.
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData + 1],
                        pixels[iData + width],
                        pixels[iData + width + 1]);
                }
                // Left end
                else if (iMod == width - 1)
                {
                    // Last column of an inner row: above, above-left, left, below and below-left.
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData - width - 1],
                        pixels[iData - 1],
                        pixels[iData + width],
                        pixels[iData + width - 1]);
                }
                else // middle of row
                {
                    // Interior pixel: the full three-by-three block minus the centre, starting
                    // with the row above.
                    results.AddRange(
                        pixels[iData - width - 1],
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData + width - 1],
                        pixels[iData + width],
                        pixels[iData + width + 1]);
                }
            }
        }

        /// <summary>
        /// Pointer form of the eight-connected overload, with the same branches and order. Pointer
        /// indexing has no bounds check, so the caller must keep pixels valid for nPixel values
        /// while this runs and must pass an iData below nPixel.
        /// </summary>
        public unsafe static void ObtainOrderedNeighbours(ushort* pixels, int iData, int width, int height, int nPixel, OrderedArray<ushort> results)
        {
            if (results == null)
            {
                results = new OrderedArray<ushort>(new Func<ushort, ushort, InEquality>(
                (i, j) =>
                {
                    if (i > j)
                    {
                        return InEquality.Larger;
                    }
                    return InEquality.Smaller;
                }));
            }
            else
            {
                results.Clear();
            }

            if (iData < width)
            {
                if (iData == 0)
                {
                    results.AddRange(
                        pixels[1],
                        pixels[width],
                        pixels[width + 1]);
                }
                else if (iData == width - 1)
                {
                    results.AddRange(
                        pixels[width - 2],
                        pixels[width + width - 1],
                        pixels[width + width - 2]);
                }
                else
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData + width],
                        pixels[iData + width - 1],
                        pixels[iData + width + 1]);
                }
            }
            else if (iData >= nPixel - width)
            {
                if (iData == nPixel - width)
                {
                    results.AddRange(
                        pixels[nPixel - width + 1],
                        pixels[iData - width],
                        pixels[iData - width + 1]);
                }
                else if (iData == nPixel - 1)
                {
                    results.AddRange(
                        pixels[nPixel - 2],
                        pixels[nPixel - width - 1],
                        pixels[nPixel - width - 2]);
                }
                else
                {
                    results.AddRange(
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData - width - 1]);
                }
            }
            else
            {
                // Not at the end, maybe start or end of row
                int iMod = iData % width;
                // Right start
                if (iMod == 0)
                {
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData + 1],
                        pixels[iData + width],
                        pixels[iData + width + 1]);
                }
                // Left end
                else if (iMod == width - 1)
                {
                    results.AddRange(
                        pixels[iData - width],
                        pixels[iData - width - 1],
                        pixels[iData - 1],
                        pixels[iData + width],
                        pixels[iData + width - 1]);
                }
                else // middle of row
                {
                    results.AddRange(
                        pixels[iData - width - 1],
                        pixels[iData - width],
                        pixels[iData - width + 1],
                        pixels[iData - 1],
                        pixels[iData + 1],
                        pixels[iData + width - 1],
                        pixels[iData + width],
                        pixels[iData + width + 1]);
                }
            }
        }


        /// <summary>
        /// Four-connected neighbours returned as a new plain array. Each branch uses a fixed order
        /// and covers the same positions as the first ObtainOrderedNeighbours, with no comparer
        /// involved. A new array of two, three or four values is allocated on every call.
        /// </summary>
        public static ushort[] ObtainNeighbours(ushort[] pixels, int iData, int width, int height, int nPixel)
        {
            if (iData < width)
            {
                if (iData == 0)
                {
                    return (new ushort[] { pixels[1], pixels[width] });
                }
                if (iData == width - 1)
                {
                    // End of first row
                    return (new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + width] 
                        });
                }

                // First row, but not either ends
                return (new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + 1], 
                            pixels[iData + width] 
                        });

            }
            else if (iData >= nPixel - width)
            {
                // Bottom-left corner: right, then above. For width 3 and nPixel 9, iData 6 returns
                // the values at 7 and 3.
                if (iData == nPixel - width)
                {
                    return new ushort[] 
                        { 
                            pixels[nPixel - width + 1], 
                            pixels[iData - width] 
                        };
                }
                else if (iData == nPixel - 1)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData - width] 
                        };
                }
                else
                {
                    return new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + 1], 
                            pixels[iData - width] 
                        };
                }
            }
            else
            {
                // Not at the end, maybe start or end of row
                int iMod = iData % width;
                // Right start
                if (iMod == 0)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - width], 
                            pixels[iData + width], 
                            pixels[iData + 1] 
                        };
                }

                // Left end
                if (iMod == width - 1)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - width], 
                            pixels[iData + width], 
                            pixels[iData - 1] 
                        };
                }
                
                // middle of row
                return new ushort[] 
                    { 
                        pixels[iData - width], 
                        pixels[iData + width], 
                        pixels[iData - 1], 
                        pixels[iData + 1] 
                    };
            }
        }
        /// <summary>
        /// Pointer twin of the array overload above, with the same branches. Values are read
        /// through the pointer with no bounds check and placed in a new managed array.
        /// </summary>
        public unsafe static ushort[] ObtainNeighbours(ushort* pixels, int iData, int width, int height, int nPixel)
        {
            if (iData < width)
            {
                if (iData == 0)
                {
                    return (new ushort[] { pixels[1], pixels[width] });
                }
                if (iData == width - 1)
                {
                    // End of first row
                    return (new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + width] 
                        });
                }

                // First row, but not either ends
                return (new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + 1], 
                            pixels[iData + width] 
                        });

            }
            else if (iData >= nPixel - width)
            {
                if (iData == nPixel - width)
                {
                    return new ushort[] 
                        { 
                            pixels[nPixel - width + 1], 
                            pixels[iData - width] 
                        };
                }
                else if (iData == nPixel - 1)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData - width] 
                        };
                }
                else
                {
                    return new ushort[] 
                        { 
                            pixels[iData - 1], 
                            pixels[iData + 1], 
                            pixels[iData - width] 
                        };
                }
            }
            else
            {
                // Not at the end, maybe start or end of row
                int iMod = iData % width;
                // Right start
                if (iMod == 0)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - width], 
                            pixels[iData + width], 
                            pixels[iData + 1] 
                        };
                }

                // Left end
                if (iMod == width - 1)
                {
                    return new ushort[] 
                        { 
                            pixels[iData - width], 
                            pixels[iData + width], 
                            pixels[iData - 1] 
                        };
                }
                
                // middle of row
                return new ushort[] 
                    { 
                        pixels[iData - width], 
                        pixels[iData + width], 
                        pixels[iData - 1], 
                        pixels[iData + 1] 
                    };
            }
        }

        /// <summary>
        /// Mean of the two to four four-connected neighbours, as computed by Equation.Average.
        /// </summary>
        public static double AverageNeighbour(ushort[] pixels, int iData, int width, int height, int nPixel)
        {
            return Equation.Average(ObtainNeighbours(pixels, iData, width, height, nPixel));
        }

        public unsafe static double AverageNeighbour(ushort* pixels, int iData, int width, int height, int nPixel)
        {
            return Equation.Average(ObtainNeighbours(pixels, iData, width, height, nPixel));
        }
        public static ushort AverageNeighbourUShort(ushort[] pixels, int iData, int width, int height, int nPixel)
        {
            // Adding 0.5 before the cast truncates rounds the mean to the nearest whole value:
            // 12.5 becomes 13 and 12.4 becomes 12.
            return (ushort)(Equation.Average(ObtainNeighbours(pixels, iData, width, height, nPixel)) + 0.5);
        }

        public unsafe static ushort AverageNeighbourUShort(ushort* pixels, int iData, int width, int height, int nPixel)
        {
            return (ushort)(Equation.Average(ObtainNeighbours(pixels, iData, width, height, nPixel)) + 0.5);
        }

        /// <summary>
        /// Averages the neighbours while leaving out at most one value at or above maxValue.
        /// </summary>
        public static double BoundedAverageNeighbour(ushort[] pixels, int iData, int width, int height, int nPixel, double maxValue)
        {
            var array = ObtainNeighbours(pixels, iData, width, height, nPixel);

            // remaining collects the values below maxValue in its first n slots. It is sized to
            // the full neighbour count because every value may pass.
            var remaining = new ushort[array.Length];
            int n = 0;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] < maxValue)
                {
                    remaining[n] = array[i];
                    n++;
                }
            }
            // When two or more neighbours reach maxValue, no value is left out and every neighbour
            // is averaged. With maxValue 4000, neighbours 100, 5000 and 6000 give 3700.
            if (array.Length - n > 1)
            {
                // few bright pixels
                return Equation.Average(array);
            }

            // Otherwise only the kept values count: neighbours 100, 200 and 5000 with maxValue
            // 4000 give n = 2 and a mean of 150. At most one value is dropped and there are always
            // at least two neighbours, so n is never zero here.
            return Equation.Average(remaining, n);
        }

        /// <summary>
        /// Copies the first nPixel values into a new array, so pixels must hold at least nPixel
        /// values. Both buffers are wrapped in pointer objects that the using blocks dispose once
        /// MemoryHelper.Copy has finished.
        /// </summary>
        public static ushort[] MakeCopy(ushort[] pixels, int nPixel)
        {
            ushort[] results = new ushort[nPixel];

            using (var originalPointer = GetUShortPointer(pixels))
            using (var resultPointer = GetUShortPointer(results))
            {
                MemoryHelper.Copy(originalPointer, resultPointer, nPixel);
            }

            return results;
        }

        /// <summary>
        /// Same copy, but from an existing pointer. Only the pointer created here for the result is
        /// disposed; disposing the source pointer stays with the caller.
        /// </summary>
        public static ushort[] MakeCopy(IUShortPointer pixels, int nPixel)
        {
            ushort[] results = new ushort[nPixel];

            using (var resultPointer = GetUShortPointer(results))
            {
                MemoryHelper.Copy(pixels, resultPointer, nPixel);
            }

            return results;
        }

        /// <summary>
        /// Copies nPixel ushort values from unmanaged memory at handle into a new array, so the
        /// handle must address at least nPixel values.
        /// </summary>
        public static ushort[] MakeUShortCopy(IntPtr handle, int nPixel)
        {
            ushort[] results = new ushort[nPixel];

            using (var originalPointer = new SafeUShortPointerIntPtr(handle))
            using (var resultPointer = GetUShortPointer(results))
            {
                MemoryHelper.Copy(originalPointer, resultPointer, nPixel);
            }

            return results;
        }

        /// <summary>
        /// Copies width * height values from handle into result, or into a new PixelList of that
        /// size when result is null. It returns whichever list was filled.
        /// </summary>
        public static IPixelList MakeUShortCopy(IntPtr handle, int width, int height, IPixelListEditor result)
        {
            int nPixel = width * height;

            if (result == null)
            {
                result = new PixelList(width, height);
            }
            else
            {
                // An existing editor is given the new dimensions before CreatePixelPointer is
                // called for the copy.
                result.SetPixels(width, height);
            }

            using (var originalPointer = new SafeUShortPointerIntPtr(handle))
            using (var resultPointer = result.CreatePixelPointer())
            {
                MemoryHelper.Copy(originalPointer, resultPointer, nPixel);
            }

            return result;
        }

        /// <summary>
        /// Factories for the pointer wrappers, with i passed straight to the wrapper constructor.
        /// The IUShortPointer objects are disposable and are released with using in the copy
        /// methods above.
        /// </summary>
        public static IUShortPointer GetUShortPointer(ushort[] pixels, int i = 0)
        {
            return new SafeUShortPointer(pixels, i);
        }

        public static IUShortPointer GetUShortPointer(byte[] bytes, int i = 0)
        {
            return new SafeUShortPointer(bytes, i);
        }

        public static IUShortPointer GetUShortPointer(IntPtr handle, int i = 0)
        {
            return new SafeUShortPointerIntPtr(handle, i);

        }

        /// <summary>
        /// The byte pointer wrappers accept either a byte array or a ushort array.
        /// </summary>
        public static IBytePointer GetBytePointer(byte[] pixels, int i = 0)
        {
            return new SafeBytePointer(pixels, i);
        }

        public static IBytePointer GetBytePointer(ushort[] pixels, int i = 0)
        {
            return new SafeBytePointer(pixels, i);
        }

        /// <summary>
        /// Copies a width by height window from the top-left of a wider source whose rows are width
        /// + widthCorrection values long. With width 4 and widthCorrection 2, output rows are read
        /// from source indices 0 to 3, 6 to 9, 12 to 15 and so on.
        /// </summary>
        public static ushort[] ReduceSize(ushort[] pixels, int width, int height,
                                          int widthCorrection, int heightCorrection)
        {
            var result = new ushort[width * height];

            int j = 0;
            int iWidth = 0;
            for (int i = 0; i < height; i++)
            {
                for (int k = 0; k < width; k++)
                {
                    result[j] = pixels[iWidth];
                    j++;
                    iWidth++;
                }
                // Skips the extra columns at the end of each source row so that iWidth lands on
                // the start of the next row.
                iWidth += widthCorrection;
            }

            return result;
        }

        /// <summary>
        /// Builds a two-by-two colour mosaic from three full-size planes: even rows alternate red
        /// and green, odd rows alternate green and blue. Each sample comes from the same index in
        /// its plane. Sizes come from red alone, so green and blue must be at least as large, and
        /// width and height are expected to be even.
        /// </summary>
        public static unsafe ushort[] CreateMono(IPixelList red, IPixelList green, IPixelList blue)
        {
            int width = red.Width;
            int height = red.Height;
            int nPixel = width * height;
            ushort[] merged = new ushort[nPixel];

            using (var redP = red.CreatePixelPointer())
            using (var greenP = green.CreatePixelPointer())
            using (var blueP = blue.CreatePixelPointer())
            {
                ushort* pRed = redP.Pointer;
                ushort* pGreen = greenP.Pointer;
                ushort* pBlue = blueP.Pointer;

                // miR walks the even row and iB walks the odd row below it. Both start one before
                // their row because every use pre-increments.
                int miR = -1, iB = width - 1;
                for (int y = 0; y < height; y += 2)
                {
                    for (int x = 0; x < width; x += 2)
                    {
                        // The index on the left is evaluated first, so ++miR advances before
                        // pRed[miR] is read, and source and destination share an index. For width
                        // 4, the first pass sets merged[0] from red and merged[1] from green, then
                        // merged[4] from green and merged[5] from blue.
                        merged[++miR] = pRed[miR];
                        merged[++miR] = pGreen[miR];
                        merged[++iB] = pGreen[iB];
                        merged[++iB] = pBlue[iB];
                    }

                    // Each cursor has just finished its own row, so adding width skips the row
                    // handled by the other cursor. For width 4, miR moves from 3 to 7 and iB from
                    // 7 to 11, ready to write indices 8 and 12.
                    miR += width;
                    iB += width;
                }
            }
            return merged;
        }

        /// <summary>
        /// Interleaves four quarter-size planes, one value per two-by-two cell, into a full width
        /// by height mosaic. Red goes to even row and even column, green1 to even row and odd
        /// column, green2 to odd row and even column, and blue to odd row and odd column. iPixel
        /// walks the planes in cell order, while iData and iGreen write the upper and lower row of
        /// each row pair.
        /// </summary>
        public static unsafe ushort[] CreateMonoFromIsolated(ushort[] red, ushort[] green1, ushort[] green2, ushort[] blue,
                                                            int width, int height)
        {
            int nPixel = red.Length;
            int iData = -1, iGreen = width - 1;
            int iPixel = 0;
            // The output holds four values per cell. For width 4 and height 2, the two-value
            // planes give eight values: red[1] lands at 2, green1[1] at 3, green2[1] at 6 and
            // blue[1] at 7.
            ushort[] results = new ushort[nPixel * 4];

            for (int y = 0; y < height; y += 2)
            {
                for (int x = 0; x < width; x += 2)
                {
                    results[++iData] = red[iPixel];
                    results[++iData] = green1[iPixel];
                    results[++iGreen] = green2[iPixel];
                    results[++iGreen] = blue[iPixel];
                    iPixel++;
                }

                // iData skips the lower row already written through iGreen, and iGreen skips the
                // next upper row.
                iData += width;
                iGreen += width;
            }

            return results;
        }
        /// <summary>
        /// Same interleaving, written into an existing PixelList instead of a new array.
        /// </summary>
        public static unsafe void CreateMonoFromIsolated(ushort[] red, ushort[] green1, ushort[] green2, ushort[] blue,
                                                    int width, int height, PixelList result)
        {
            int nPixel = red.Length;
            int iData = -1, iGreen = width - 1;
            int iPixel = 0;
            // The dimensions are set before RawArray is read, and the writes go through that
            // array.
            result.SetPixels(width, height);
            var pixels = result.RawArray;

            for (int y = 0; y < height; y += 2)
            {
                for (int x = 0; x < width; x += 2)
                {
                    pixels[++iData] = red[iPixel];
                    pixels[++iData] = green1[iPixel];
                    pixels[++iGreen] = green2[iPixel];
                    pixels[++iGreen] = blue[iPixel];
                    iPixel++;
                }

                iData += width;
                iGreen += width;
            }
        }
    }


}
