/*
 * Holds the outcome of one hot-pixel search as read-only values set once in the constructor: the
 * serial number, an error status, the hot pixels that have hot neighbours, the isolated hot
 * pixels, and a histogram of neighbour counts.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelCalcDetailedResults: IPermanentHotPixelCalcDetailedResults
	{
		public PermanentHotPixelCalcDetailedResults(int serialNumber, PermanentHotPixelResultError error, IArray<IPermanentHotPixelInfo> hotPixels, IArray<IPermanentHotPixelInfo> individualHotPixels, IHistogram histogram)
		{
			SerialNumber = serialNumber;
			Error = error;
			HotPixels = hotPixels;
			IndividualHotPixels = individualHotPixels;
			Histogram = histogram;
		}

		public int SerialNumber { get; private set; }


		public PermanentHotPixelResultError Error { get; private set; }


		public IArray<IPermanentHotPixelInfo> HotPixels { get; private set; }


		public IArray<IPermanentHotPixelInfo> IndividualHotPixels { get; private set; }

		public IHistogram Histogram { get; private set; }
	}
}
