using System;

namespace Ixsalin.Core {
	/// <summary>
	/// Provides extension functions for the <see cref="IHistogram"/> class.
	/// </summary>
	public static class IHistogramExtender {
		/// <summary>
		/// Finds the index of histogram that has maximum amount items in it.
		/// </summary>
		/// <param name="histogram">The histogram.</param>
		/// <returns>Index of most "used" bucket.</returns>
		public static int MaxBucket(this IHistogram histogram) {
			int ignored;
			return histogram.MaxBucket(out ignored);
		}
		/// <summary>
		/// Gets the amount of items in the fullest histogram bucket.
		/// </summary>
		/// <param name="histogram">The histogram.</param>
		/// <returns>Amount of items in fullest bucket.</returns>
		public static int MaxBucketValue(this IHistogram histogram) {
			int ignored;
			return histogram.MaxBucketValue(out ignored);
		}
	}
}
