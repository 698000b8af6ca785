/*
 * Keeps four 65536-bin count arrays and four MeanSD results, named by corner. SetMeanSD reduces a
 * count array to a mean and a standard deviation with a weighted Welford update.
 */
using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Both values start at zero, and only Set changes them after construction.
    /// </summary>
    public class MeanSD : IMeanSD
    {
        public MeanSD()
        {
            Mean = 0;
            SD = 0;
        }

        public void Set(double mean, double sd)
        {
            this.Mean = mean;
            this.SD = sd;
        }

        public double Mean
        {
            get;
            private set;
        }

        public double SD
        {
            get;
            private set;
        }
    }

    public class DebayerStats : IDebayerStats
    {
        /// <summary>
        /// Indexed by pixel value, so every ushort value has its own bin.
        /// </summary>
        int[] topLeftCount;
        int[] topRightCount;
        int[] bottomLeftCount;
        int[] bottomRightCount;

        MeanSD topLeft;
        MeanSD topRight;
        MeanSD bottomLeft;
        MeanSD bottomRight;

        public DebayerStats()
        {
            topLeftCount = new int[65536];
            topRightCount = new int[65536];
            bottomLeftCount = new int[65536];
            bottomRightCount = new int[65536];

            topLeft = new MeanSD();
            topRight = new MeanSD();
            bottomLeft = new MeanSD();
            bottomRight = new MeanSD();
        }

        /// <summary>
        /// Treats values as a histogram, where the index is the pixel value and the entry is its
        /// count, and folds each non-empty bin in one weighted step. Example: bins 10 and 20 with
        /// count 2 each give mean 10 after the first bin, then mean 15 and M2 100, so the SD is
        /// sqrt(100/3), about 5.77.
        /// </summary>
        public void SetMeanSD(MeanSD meanSD, int[] values)
        {
            /*
             * Welford's method for rapid standard deviation
             */

            int runningCount = 0; // running total pixels

            double M2 = 0;
            double mean = 0;

            int lenth = values.Length;
            for (int x = 0; x < lenth; x++)
            {
                int count = values[x];
                if (count == 0)
                    continue;

                runningCount += count;

                // oldM2 holds the mean from before this bin, because M2 needs both the old and the
                // new mean.
                double oldM2 = mean;
                mean += count * ((double)x - mean) / runningCount;
                M2 += count * (x - oldM2) * (x - mean);
            }

            // Sample SD with n-1 in the divisor. A total of one pixel gives 0/0 and so NaN. An
            // all-zero histogram gives mean 0 and an SD of zero.
            double sd = Math.Sqrt(M2 / (runningCount - 1));

            meanSD.Set(mean, sd);
        }

        public IMeanSD TopLeft
        {
            get
            {
                return this.topLeft;
            }
        }

        public IMeanSD TopRight
        {
            get
            {
                return this.topRight;
            }
        }

        public IMeanSD BottomLeft
        {
            get
            {
                return this.bottomLeft;
            }
        }

        public IMeanSD BottomRight
        {
            get
            {
                return this.bottomRight;
            }
        }

    }
}
