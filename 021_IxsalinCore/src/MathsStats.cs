using System;

namespace Ixsalin.Core
{
    #region IHistogram
    /// <summary>
    /// A histogram of values in buckets of BucketSize; Updated fires when its data changes.
    /// MaxBucket() and MaxBucketValue() without arguments are in <see cref="IHistogramExtender"/>.
    /// </summary>
    public interface IHistogram : ISimpleUpdatable
    {
        bool IsValid { get; }
        int BucketSize { get; }
        int[] Buckets { get; }
        int StartOfData { get; }
        int EndOfData { get; }

        /// <summary>
        /// Returns the index of the fullest bucket and gives its count in value.
        /// </summary>
        int MaxBucket(out int value);

        /// <summary>
        /// Returns the count of the fullest bucket and gives its index in iMax.
        /// </summary>
        int MaxBucketValue(out int iMax);
    }
    #endregion

    #region IStats
    /// <summary>
    /// Summary statistics of a set of values. SD is the sample standard deviation (n - 1).
    /// </summary>
    public interface IStats
    {
        int Count { get; }
        double Mean { get; }
        double SD { get; }
        double Min { get; }
        double Max { get; }
    }
    #endregion

    #region Stats
    /// <summary>
    /// Running statistics (count, mean, sample variance, min and max) of the values added,
    /// updated with Welford's method so no values are kept.
    /// </summary>
    public class Stats : IStats
    {
        #region Fields
        private int count;
        private double mean;
        private double m2;
        private double min;
        private double max;
        #endregion

        #region Constructor
        public Stats()
        {
            Reset();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Removes all the values.
        /// </summary>
        public void Reset()
        {
            count = 0;
            mean = 0;
            m2 = 0;
            min = 0;
            max = 0;
        }

        /// <summary>
        /// Adds one value.
        /// </summary>
        public void AddData(double value)
        {
            count++;
            if (count == 1)
            {
                min = value;
                max = value;
            }
            else
            {
                if (value < min)
                    min = value;
                if (value > max)
                    max = value;
            }
            double delta = value - mean;
            mean += delta / count;
            m2 += delta * (value - mean);
        }

        /// <summary>
        /// Adds values[start] up to but not including values[end]; an end below 0 or past the
        /// array means the end of the array.
        /// </summary>
        public void AddData(double[] values, int start, int end)
        {
            if (values == null)
                return;
            if (end < 0 || end > values.Length)
                end = values.Length;
            if (start < 0)
                start = 0;
            for (int i = start; i < end; i++)
                AddData(values[i]);
        }

        /// <summary>
        /// Adds values[start] up to but not including values[end]; an end below 0 or past the
        /// array means the end of the array.
        /// </summary>
        public void AddData(ushort[] values, int start, int end)
        {
            if (values == null)
                return;
            if (end < 0 || end > values.Length)
                end = values.Length;
            if (start < 0)
                start = 0;
            for (int i = start; i < end; i++)
                AddData(values[i]);
        }

        /// <summary>
        /// Replaces the values with the first n of the given values.
        /// </summary>
        public void Set(float[] values, int n)
        {
            Reset();
            if (values == null)
                return;
            if (n > values.Length)
                n = values.Length;
            for (int i = 0; i < n; i++)
                AddData(values[i]);
        }

        /// <summary>
        /// Combines statistics of separate parts of one set of values into the statistics of the
        /// whole, as if every value had been added to one Stats.
        /// </summary>
        public static IStats CombineStats(IArray<IStats> stats)
        {
            var result = new Stats();
            if (stats == null)
                return result;
            int n = stats.Count;
            for (int i = 0; i < n; i++)
                result.Add(stats[i]);
            return result;
        }

        public override string ToString()
        {
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}", count, mean, SD, min, max);
        }
        #endregion

        #region Properties
        public int Count
        {
            get { return count; }
        }

        public double Mean
        {
            get { return mean; }
        }

        /// <summary>
        /// The sample variance; 0 with fewer than two values.
        /// </summary>
        public double Variance
        {
            get { return count > 1 ? m2 / (count - 1) : 0.0; }
        }

        public double SD
        {
            get { return Math.Sqrt(Variance); }
        }

        public double Min
        {
            get { return min; }
        }

        public double Max
        {
            get { return max; }
        }

        /// <summary>
        /// Max - Min.
        /// </summary>
        public double Range
        {
            get { return max - min; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Merges another part into this one (Chan's parallel form of Welford's method).
        /// </summary>
        private void Add(IStats other)
        {
            if (other == null)
                return;
            int nB = other.Count;
            if (nB <= 0)
                return;

            double meanB = other.Mean;
            double sdB = other.SD;
            double m2B = nB > 1 ? sdB * sdB * (nB - 1) : 0.0;

            if (count == 0)
            {
                count = nB;
                mean = meanB;
                m2 = m2B;
                min = other.Min;
                max = other.Max;
                return;
            }

            int nA = count;
            int nAB = nA + nB;
            double delta = meanB - mean;
            mean += delta * nB / nAB;
            m2 += m2B + delta * delta * ((double)nA * nB / nAB);
            count = nAB;
            if (other.Min < min)
                min = other.Min;
            if (other.Max > max)
                max = other.Max;
        }
        #endregion
    }
    #endregion
}
