namespace Ixsalin.Core
{
	using System;



	/// <summary>
	/// The histogram class
	/// </summary>
	public class Histogram : BaseSimpleUpdatable,IHistogram
	{

		#region Fields


		/// <summary>
		/// Whether the histogram holds valid data
		/// </summary>
		private bool isValid;

		/// <summary>
		/// The bucket size
		/// </summary>
		private int bucketSize;

		/// <summary>
		/// The buckets
		/// </summary>
		private int[] buckets;

		/// <summary>
		/// The start of data
		/// </summary>
		private int? startOfData;

		/// <summary>
		/// The end of data
		/// </summary>
		private int? endOfData;

		/// <summary>
		/// The i max bucket
		/// </summary>
		private int? iMaxBucket;

		/// <summary>
		/// The maximum bucket value
		/// </summary>
		private int? maxBucketValue;


		#endregion

		#region Properties


		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			get { return isValid; }
		}

		/// <summary>
		/// Gets or sets the size of the bucket.
		/// </summary>
		/// <value>The size of the bucket.</value>
		public int BucketSize
		{
			get { return bucketSize; }
			set { SetBucketSize(value); }
		}

		/// <summary>
		/// Gets the buckets.
		/// </summary>
		/// <value>The buckets.</value>
		public int[] Buckets
		{
			get { return buckets; }
		}

		/// <summary>
		/// Gets the start of data.
		/// </summary>
		/// <value>The start of data.</value>
		public int StartOfData
		{
			get
			{
				if (!startOfData.HasValue)
				{
					startOfData = 0;
					var iMax = buckets.Length;
					for (var i = 0; i < iMax; i++)
					{
						if (buckets[i] != 0)
						{
							startOfData = i * bucketSize;
							break;
						}
					}
				}
				return startOfData.Value;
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
				if (!endOfData.HasValue)
				{
					endOfData = 0;
					for (var i = buckets.Length - 1; i >= 0; i--)
					{
						if (buckets[i] != 0)
						{
							endOfData = i * bucketSize;
							break;
						}
					}
				}
				return endOfData.Value;
			}
		}

		/// <summary>
		/// Gets the zero histogram.
		/// </summary>
		/// <value>The zero histogram.</value>
		public static IHistogram Zero
		{
			get { return new Histogram(); }
		}

		#endregion

		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="Histogram"/> class.
		/// </summary>
		public Histogram(int bucketSize = 16, int nMaxValue = -1)
		{
			isValid = false;
			this.bucketSize = 0;
			SetBucketSize(bucketSize, nMaxValue);
		}


		#endregion

		#region Public Methods


		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			if (!isValid)
			{
				return;
			}
			isValid = false;
			startOfData = null;
			endOfData = null;
			iMaxBucket = null;
			var ibMax = buckets.Length;
			for (var ib = 0; ib < ibMax; ib++)
			{
				buckets[ib] = 0;
			}
		}

		/// <summary>
		/// Sets the size of the bucket.
		/// </summary>
		/// <param name="bucketSize">Size of the bucket.</param>
		public void SetBucketSize(int bucketSize, int nMaxValue = -1)
		{
			if (this.bucketSize == bucketSize)
			{
				if (bucketSize < 1)
				{
					return;
				}
				Reset();
				return;
			}
			this.bucketSize = bucketSize;
			isValid = false;
			startOfData = null;
			endOfData = null;
			iMaxBucket = null;
			var nMax = nMaxValue == -1 ? 65535 : nMaxValue;
			var bucketMax = nMax / bucketSize + 1;
			buckets = new int[bucketMax];
		}

		/// <summary>
		/// Combines the histograms.
		/// </summary>
		/// <param name="histograms">The histograms.</param>
		/// <returns></returns>
		public static IHistogram CombineHistograms(IArray<IHistogram> histograms)
		{
			var count = histograms.Count;
			if (count == 0)
			{
				return Histogram.Zero;
			}

			var first = histograms[0];
			if (count == 1)
			{
				return first;
			}

			var bucketMax = first.Buckets.Length;
			var bucketSize = first.BucketSize;
			for (var i = 1; i < count; i++)
			{
				if (histograms[i].Buckets.Length != bucketMax)
				{
					throw new ArgumentException("Cannot combine histograms of different sizes");
				}
				if (histograms[i].BucketSize != bucketSize)
				{
					throw new ArgumentException("Cannot combine histograms of different bucket size sizes");
				}
			}
			var h = new Histogram(bucketSize);
			for (var b = 0; b < bucketMax; b++)
			{
				var n = 0;
				for (var i = 0; i < count; i++)
				{
					n += histograms[i].Buckets[b];
				}
				h.buckets[b] = n;
			}
			h.isValid = true;
			return h;
		}

		/// <summary>
		/// Adds the data to the histogram
		/// </summary>
		/// <param name="value">The value.</param>
		public void AddData(int value)
		{
			var size = this.bucketSize;
			if (size == 1)
			{
				buckets[value]++;
			}
			else
			{
				var iBucket = value / bucketSize;
				buckets[iBucket]++;
			}
			isValid = true;
			startOfData = null;
			endOfData = null;
			iMaxBucket = null;
			FireUpdated();
		}

		/// <summary>
		/// Adds pixels[start] up to but not including pixels[end], each rounded to the closest int;
		/// an end below 0 means the end of the array. Values past the last bucket go in the last one.
		/// </summary>
		/// <param name="pixels">The pixel values.</param>
		/// <param name="start">The first index.</param>
		/// <param name="end">The index after the last.</param>
		public void AddData(double[] pixels, int start, int end)
		{
			if (end < 0 || end > pixels.Length)
			{
				end = pixels.Length;
			}
			var lastBucket = buckets.Length - 1;
			for (var i = start; i < end; i++)
			{
				var value = Equation.ClosestInt(pixels[i]);
				if (value < 0)
				{
					value = 0;
				}
				var iBucket = value / bucketSize;
				if (iBucket > lastBucket)
				{
					iBucket = lastBucket;
				}
				buckets[iBucket]++;
			}
			isValid = true;
			startOfData = null;
			endOfData = null;
			iMaxBucket = null;
			FireUpdated();
		}

		/// <summary>
		/// Adds the selected data.
		/// </summary>
		/// <param name="pointer">The pointer.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="widthMargin">The width margin.</param>
		/// <param name="heightMargin">The height margin.</param>
		/// <param name="ignoreZero"></param>
		public unsafe void AddSelectedData(IUShortPointer pointer, int width, int height, int widthMargin, int heightMargin, bool ignoreZero = false)
		{
			try
			{
				Reset();
				using (var pHistogram = new SafeIntPointer(buckets))
				{
					RenbeLorWrapper.IxsalinFastPixelHistogramMarginCalculate(bucketSize, width, height, widthMargin, heightMargin, pointer.Pointer, pHistogram.Pointer);
				}
				if (ignoreZero)
				{
					buckets[0] = 0;
				}
				startOfData = null;
				endOfData = null;
				iMaxBucket = null;
				isValid = true;
				FireUpdated();
			}
			catch (Exception e)
			{
				CrashReporter.WriteException("Histogram-AddSelectedData", e);
			}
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
			CalculateMaxBucket();
			value = maxBucketValue.Value;
			return iMaxBucket.Value;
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
			CalculateMaxBucket();
			iMax = iMaxBucket.Value;
			return maxBucketValue.Value;
		}


		#endregion

		#region Private Methods

		/// <summary>
		/// Calculates the maximum bucket.
		/// </summary>
		private void CalculateMaxBucket()
		{
			if (iMaxBucket != null)
			{
				return;
			}
			iMaxBucket = 0;
			maxBucketValue = 0;
			var iMax = buckets.Length;
			for (var iBucket = 0; iBucket < iMax; iBucket++)
			{
				var value = buckets[iBucket];
				if (maxBucketValue != null && value > maxBucketValue)
				{
					iMaxBucket = iBucket;
					maxBucketValue = buckets[iBucket];
				}
			}
		}

		#endregion
	}
}
