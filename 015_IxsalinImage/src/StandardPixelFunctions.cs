/*
 * Range functions used by the performers. Each builds a fresh Stats or Histogram, feeds it the
 * pixels from start up to end, and returns it for merging by CombineStats or CombineHistograms.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class StandardPixelFunctions
	{
		public static IStats CalculatePixelStats(double[] pixels, int start, int end)
		{
			Stats stats = new Stats();
			stats.AddData(pixels, start, end);
			return stats;
		}
		public static IStats CalculatePixelStats(ushort[] pixels, int start, int end)
		{
			Stats stats = new Stats();
			stats.AddData(pixels, start, end);
			return stats;
		}
		public static IHistogram CalculatePixelHistogram(double[] pixels, int start, int end)
		{
			Histogram histogram = new Histogram(16, -1);
			histogram.AddData(pixels, start, end);
			return histogram;
		}
	}
}
