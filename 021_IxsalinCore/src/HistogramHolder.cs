namespace Ixsalin.Core
{
	/// <summary>
	/// The histogram holder
	/// </summary>
	public class HistogramHolder : BaseSimpleUpdatable,IHistogram
	{

		/// <summary>
		/// The empty
		/// </summary>
		private static int[] empty = new int[0];

		/// <summary>
		/// The histogram
		/// </summary>
		private IHistogram histogram;

		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramHolder"/> class.
		/// </summary>
		public HistogramHolder()
		{
		}

		/// <summary>
		/// Sets the histogram.
		/// </summary>
		/// <param name="value">The value.</param>
		public void SetHistogram(IHistogram value)
		{
			if (histogram != null)
			{
				histogram.Updated -= OnHistogramUpdated;
			}
			histogram = value;
			if (histogram != null)
			{
				histogram.Updated += OnHistogramUpdated;
			}
			FireUpdated();
		}

		/// <summary>
		/// Fires the updated event.
		/// </summary>
		private void OnHistogramUpdated()
		{
			FireUpdated();
		}

		/// <summary>
		/// Maxes the bucket.
		/// </summary>
		/// <returns></returns>
		public int MaxBucket()
		{
			var d = 0;
			return MaxBucket(out d);
		}

		/// <summary>
		/// Returns the big bucket
		/// </summary>
		/// <param name="value">The maximum value</param>
		/// <returns>The bucket index containing the value</returns>
		public int MaxBucket(out int value)
		{
			if (histogram != null)
			{
				return histogram.MaxBucket(out value);
			}
			value = -1;
			return -1;
		}

		/// <summary>
		/// Maxes the bucket value.
		/// </summary>
		/// <returns></returns>
		public int MaxBucketValue()
		{
			var d = 0;
			return MaxBucketValue(out d);
		}

		/// <summary>
		/// Maxes the bucket value.
		/// </summary>
		/// <param name="iMax">The maximum.</param>
		/// <returns></returns>
		public int MaxBucketValue(out int iMax)
		{
			if (histogram != null)
			{
				return histogram.MaxBucketValue(out iMax);
			}
			iMax = -1;
			return -1;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			get { return histogram != null && histogram.IsValid; }
		}

		/// <summary>
		/// Gets or sets the size of the bucket.
		/// </summary>
		/// <value>The size of the bucket.</value>
		public int BucketSize
		{
			get
			{
				if (histogram != null)
				{
					return histogram.BucketSize;
				}
				return 1;
			}
		}

		/// <summary>
		/// Gets the buckets.
		/// </summary>
		/// <value>The buckets.</value>
		public int[] Buckets
		{
			get
			{
				if (histogram != null)
				{
					return histogram.Buckets;
				}
				return empty;
			}
		}

		/// <summary>
		/// Gets the start of data.
		/// </summary>
		/// <value>The start of data.</value>
		public int StartOfData
		{
			get
			{
				if (histogram != null)
				{
					return histogram.StartOfData;
				}
				return 0;
			}
		}

		/// <summary>
		/// Gets the end of data.
		/// </summary>
		/// <value>The end of data.</value>
		public int EndOfData
		{
			get
			{
				if (histogram != null)
				{
					return histogram.EndOfData;
				}
				return 0;
			}
		}
	}
}
