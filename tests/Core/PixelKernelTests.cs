using System.Linq;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Core
{
    public unsafe class PixelKernelTests
    {
        [Fact]
        public void PixelsConvertToFloatsAndBack()
        {
            // 23 values: two blocks of ten and three single ones.
            var pixels = Enumerable.Range(0, 23).Select(i => (ushort)(i * 2850 + 1)).ToArray();
            var floats = new float[23];
            var back = new ushort[23];
            fixed (ushort* p = pixels, b = back)
            fixed (float* f = floats)
            {
                RenbeLorWrapper.IxsalinFastPixelToFloat(p, f, 23);
                RenbeLorWrapper.IxsalinFastFloatToPixel(f, b, 23, true);
            }
            Assert.Equal(pixels.Select(v => (float)v), floats);
            Assert.Equal(pixels, back);
        }

        [Fact]
        public void FloatsRoundHalvesUpOrDropTheirFraction()
        {
            // The first ten (one block) all round up; of the last two, 0.4 stays 0 either way.
            var floats = new[] { 2.5f, 2.9f, 0.5f, 7.51f, 10.5f, 65534.5f, 99.6f, 1.75f, 3.5f, 0.99f, 0.4f, 6.5f };
            var rounded = new ushort[12];
            var truncated = new ushort[12];
            fixed (float* f = floats)
            fixed (ushort* r = rounded, t = truncated)
            {
                RenbeLorWrapper.IxsalinFastFloatToPixel(f, r, 12, true);
                RenbeLorWrapper.IxsalinFastFloatToPixel(f, t, 12, false);
            }
            Assert.Equal(new ushort[] { 3, 3, 1, 8, 11, 65535, 100, 2, 4, 1, 0, 7 }, rounded);
            Assert.Equal(new ushort[] { 2, 2, 0, 7, 10, 65534, 99, 1, 3, 0, 0, 6 }, truncated);
        }

        [Fact]
        public void PixelCountsAccumulateAndAreSummedIntoBuckets()
        {
            // 250 pixels (two blocks of 100 and 50 more) holding 10, 13, 16, 19 and 22 fifty times each.
            var pixels = Enumerable.Range(0, 250).Select(i => (ushort)(10 + 3 * (i % 5))).ToArray();
            var counts = new int[65536];
            fixed (ushort* p = pixels)
            fixed (int* c = counts)
            {
                RenbeLorWrapper.IxsalinFastCalcPixelValues(250, p, c);
                RenbeLorWrapper.IxsalinFastCalcPixelValues(30, p, c);
            }
            Assert.Equal(new[] { 56, 56, 56, 56, 56 }, new[] { counts[10], counts[13], counts[16], counts[19], counts[22] });
            Assert.Equal(280, counts.Sum());

            foreach (var size in new[] { 1, 4, 5 })
            {
                var nBucket = 40 / size;
                var buckets = new int[nBucket];
                int start = -1, end = -1;
                var isValid = false;
                fixed (int* c = counts, b = buckets)
                    RenbeLorWrapper.IxsalinFastPixelHistogramCalculate(nBucket, size, c, b, ref start, ref end, ref isValid);

                var expected = Enumerable.Range(0, nBucket).Select(i => counts.Skip(i * size).Take(size).Sum());
                Assert.Equal(expected, buckets);
                Assert.True(isValid);
                Assert.Equal(10 / size * size, start);
                Assert.Equal(22 / size * size, end);
            }
        }

        [Fact]
        public void HistogramOfNoPixelsIsInvalid()
        {
            var counts = new int[20];
            var buckets = new int[4];
            int start = -1, end = -1;
            var isValid = true;
            fixed (int* c = counts, b = buckets)
                RenbeLorWrapper.IxsalinFastPixelHistogramCalculate(4, 5, c, b, ref start, ref end, ref isValid);
            Assert.False(isValid);
            Assert.Equal(new[] { -1, -1 }, new[] { start, end });
        }
    }
}
