/*
 * Computes statistics for a pixel list lazily, from a 65536-entry table counting how often each
 * 16-bit value occurs. CalcPixelValues fills that table through a native routine. CalcMeanAndSD
 * then walks the table once to get count, min, max, mean and sample variance, and each statistic
 * getter triggers it. Flags record which steps have run, and Clear resets the results and flags
 * but keeps the table array for reuse. Values below the static MinPixelValue stay in the table but
 * are left out of the statistics.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class PixelStats : IPixelStats
    {
        /// <summary>
        /// Static and shared by all instances. Raising it excludes low values from the statistics;
        /// setting it to 1 ignores zero pixels.
        /// </summary>
        public static int MinPixelValue;

        private IPixelList pixels;
        private int count;
        private double min;
        private double max;
        private double mean;
        private double variance;
        private double sd;
        /// <summary>
        /// The index is the pixel value and the entry is how many pixels have it. The array is
        /// reused and zeroed before each refill.
        /// </summary>
        private int[] pixelValues;

        private bool hasMeanAndSD;
        private bool hasMinMax;
        private bool hasCalcPixelValues;

        static PixelStats()
        {
            MinPixelValue = 0;
        }
        public PixelStats(IPixelList pixels)
        {
            this.pixels = pixels;
            this.Clear();
        }
        public PixelStats(PixelStats stats, IPixelList pixels)
        {
            this.CopyFrom(stats, pixels);
        }

        public void Set(IPixelList pixels)
        {
            this.pixels = pixels;
            this.Clear();
        }
        /// <summary>
        /// count returns to 0, so IsEmpty is true again; pixelValues keeps its array.
        /// </summary>
        public void Clear()
        {
            this.count = 0;
            this.min = 0;
            this.max = 0;
            this.mean = 0;
            this.variance = 0;
            this.sd = 0;
            this.hasMeanAndSD = false;
            this.hasMinMax = false;
            this.hasCalcPixelValues = false;
        }
        /// <summary>
        /// Copies the scalar results and their flags only; the value table is not copied.
        /// </summary>
        public void CopyFrom(PixelStats stats, IPixelList pixels)
        {
            this.pixels = pixels;
            this.count = stats.count;
            this.min = stats.min;
            this.max = stats.max;
            this.mean = stats.mean;
            this.variance = stats.variance;
            this.sd = stats.sd;
            this.hasMeanAndSD = stats.hasMeanAndSD;
            this.hasMinMax = stats.hasMinMax;
        }

        /// <summary>
        /// True until CalcMeanAndSD has counted at least one pixel at or above MinPixelValue.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.count == 0;
            }
        }
        public int Count
        {
            get
            {
                this.CalcMeanAndSD();
                return this.count;
            }
        }
        public double Min
        {
            get
            {
                this.CalcMeanAndSD();
                return this.min;
            }
        }
        public double Max
        {
            get
            {
                this.CalcMeanAndSD();
                return this.max;
            }
        }
        public double Mean
        {
            get
            {
                this.CalcMeanAndSD();
                return this.mean;
            }
        }
        public double Variance
        {
            get
            {
                this.CalcMeanAndSD();
                return this.variance;
            }
        }
        public double SD
        {
            get
            {
                this.CalcMeanAndSD();
                return this.sd;
            }
        }
        public int[] PixelValues
        {
            get
            {
                this.CalcPixelValues();
                return this.pixelValues;
            }
        }

        private unsafe void CalcPixelValues()
        {
            if (this.hasCalcPixelValues)
            {
                return;
            }
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.PixelStatsCalcPixelValues, () =>
            {
                if (this.pixelValues == null)
                {
                    // One entry per possible ushort value, 0 to 65535.
                    this.pixelValues = new int[ushort.MaxValue + 1];
                }
                else
                {
                    var max = this.pixelValues.Length;
                    for (int i = 0; i < max; i++)
                    {
                        this.pixelValues[i] = 0;
                    }
                }
                using (var point = this.pixels.CreatePixelPointer())
                {
                    using (var pointValues = new SafeIntPointer(this.pixelValues))
                    {
                        // The native routine counts the values of NmrPixel pixels into the table.
                        RenbeLorWrapper.IxsalinFastCalcPixelValues(this.pixels.NmrPixel, point.Pointer, pointValues.Pointer);
                    }
                }
                this.hasCalcPixelValues = true;
            });
        }
        /// <summary>
        /// Folds each value's count into a running mean and sum of squared deviations (a weighted
        /// Welford update), then divides by count - 1 to get the sample variance. It adds on to
        /// count and mean, so both must be zero from Clear. Example: two pixels of 10 and one of 20
        /// give mean 13.33, a squared sum of 66.67 and a variance of 33.33.
        /// </summary>
        private void CalcMeanAndSD()
        {
            if (this.hasMeanAndSD)
            {
                return;
            }
            this.CalcPixelValues();
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.PixelStatsCalcMeanSD, () =>
            {
                double prevVariance = 0;

                // -1 marks min as unset. As the loop goes upward, min becomes the first value with
                // a nonzero count and max the last.
                this.min = -1;
                this.max = this.min;
                var maxValue = this.pixelValues.Length;
                for (int i = MinPixelValue; i < maxValue; i++)
                {
                    var curVal = this.pixelValues[i];
                    if (curVal != 0)
                    {
                        this.count += curVal;
                        double prevMean = this.mean;
                        this.mean = this.mean + (curVal * (i - this.mean) / this.count);
                        prevVariance = prevVariance + (curVal * ((i - prevMean) * (i - this.mean)));
                        if (curVal > 0)
                        {
                            this.max = i;
                            if (this.min == -1)
                            {
                                this.min = i;
                            }
                        }
                    }
                }
                // With a single counted pixel this is 0 / 0, so variance and SD become NaN; with
                // none counted, it divides by -1.
                this.variance = prevVariance / (this.count - 1);
                this.sd = Math.Sqrt(this.variance);
                this.hasMeanAndSD = true;
            });
        }
    }
}
