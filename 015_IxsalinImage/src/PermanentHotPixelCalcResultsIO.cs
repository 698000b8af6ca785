/*
 * Builds hot-pixel results one pixel at a time through Add, filling the same kinds of lists and
 * histogram that the detector fills, and always reports Success.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelCalcResultsIO: IPermanentHotPixelCalcDetailedResults
	{
		public PermanentHotPixelCalcResultsIO(int serialNumber)
		{
			SerialNumber = serialNumber;
			histogram = new Histogram(1, 10);
			hotPixels = new SimpleArray<IPermanentHotPixelInfo>();
			indHotPixels = new SimpleArray<IPermanentHotPixelInfo>();
		}

		/// <summary>
		/// Converts (x, y) to the row-major index width * y + x, so x 3, y 2 and width 10 give 23.
		/// A neighbour count of 0 sends the pixel to the individual list, and any other count sends
		/// it to the main list.
		/// </summary>
		public void Add(int x, int y, int width, double value, double sds, int nNeighbour)
		{
			histogram.AddData(nNeighbour);
			PermanentHotPixelInfo hpInfo = new PermanentHotPixelInfo(width * y + x, nNeighbour, value, sds);
			if (nNeighbour == 0)
			{
				indHotPixels.Add(hpInfo);
			}
			else
			{
				hotPixels.Add(hpInfo);
			}
		}

		public int SerialNumber { get; private set; }

		public IHistogram Histogram
		{
			get
			{
				return histogram;
			}
		}

		public PermanentHotPixelResultError Error
		{
			get
			{
				return PermanentHotPixelResultError.Success;
			}
		}

		public IArray<IPermanentHotPixelInfo> HotPixels
		{
			get
			{
				return hotPixels;
			}
		}

		public IArray<IPermanentHotPixelInfo> IndividualHotPixels
		{
			get
			{
				return indHotPixels;
			}
		}


		private SimpleArray<IPermanentHotPixelInfo> hotPixels;
		private SimpleArray<IPermanentHotPixelInfo> indHotPixels;
		private Histogram histogram;

	}
}
