/*
 * Scans a 16-bit image for pixels far brighter than the image as a whole and counts how many of
 * their immediate neighbours are also that bright. It returns Saturated early when the mean
 * exceeds 10000. Corners, top and bottom edges, side edges and the interior are walked separately,
 * so each pixel is checked with the OffsetArray list that keeps its neighbours inside the image.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelDetector: IPermanentHotPixelDetector
	{
		public IPermanentHotPixelCalcDetailedResults FindHotPixels(int serialNumber, IPixelList pixels, int width, int height)
		{
			SimpleArray<IPermanentHotPixelInfo> hotPixels = new SimpleArray<IPermanentHotPixelInfo>();
			SimpleArray<IPermanentHotPixelInfo> indHotPixels = new SimpleArray<IPermanentHotPixelInfo>();
			Histogram histogram = new Histogram(1, 10);


			IOffsetArray offsetArrays = OffsetArray.Create(width);

			ushort[] rawPixels = pixels.RawArray;
			IStats stats = pixels.Stats;
			double mean = stats.Mean;
			if (mean > 10000)
			{
				// pixel list is saturated
				return new PermanentHotPixelCalcDetailedResults(serialNumber, PermanentHotPixelResultError.Saturated,
																hotPixels, indHotPixels, histogram);
			}
			double sd = stats.SD;
			// The threshold is the mean plus 20 standard deviations, so a mean of 100 and an SD of
			// 5 give 200.
			double hpValue = mean + (sd * 20);
			int n = width * height;

			// corners

			int widthm1 = width - 1;
			int heightm1 = height - 1;
			AddIfHotPixel(0, hpValue, stats, rawPixels, offsetArrays[0, 0], hotPixels, indHotPixels, histogram);
			AddIfHotPixel(widthm1, hpValue, stats, rawPixels, offsetArrays[2, 0], hotPixels, indHotPixels, histogram);
			AddIfHotPixel(n - width, hpValue, stats, rawPixels, offsetArrays[0, 2], hotPixels, indHotPixels, histogram);
			AddIfHotPixel(n - 1, hpValue, stats, rawPixels, offsetArrays[2, 2], hotPixels, indHotPixels, histogram);

			// top-bottom edges

			int iBottomPixel = (n - width) + 1;
			// With width 4 and height 3 (n = 12), this loop visits 1 and 2 on top and 9 and 10 on
			// the bottom. The side loop adds 4 and 7, and the interior loop adds 5 and 6, so each
			// pixel is visited once when width and height are both at least 2.
			for (int i = 1; i < widthm1; i++)
			{
				AddIfHotPixel(i, hpValue, stats, rawPixels, offsetArrays[1, 0], hotPixels, indHotPixels, histogram);
				AddIfHotPixel(iBottomPixel, hpValue, stats, rawPixels, offsetArrays[1, 2], hotPixels, indHotPixels, histogram);
				iBottomPixel++;
			}

			// left-right edges

			int iLeft = 0;
			int iRight = widthm1;
			for (int j = 1; j < heightm1; j++)
			{
				iLeft += width;
				iRight += width;
				AddIfHotPixel(iLeft, hpValue, stats, rawPixels, offsetArrays[0, 1], hotPixels, indHotPixels, histogram);
				AddIfHotPixel(iRight, hpValue, stats, rawPixels, offsetArrays[2, 1], hotPixels, indHotPixels, histogram);
			}

			// internal area

			for (int j = 1; j < heightm1; j++)
			{
				int iTopOfLine = j * width;
				for (int i = 1; i < widthm1; i++)
				{
					AddIfHotPixel(iTopOfLine + i, hpValue, stats, rawPixels, offsetArrays[1, 1], hotPixels, indHotPixels, histogram);
				}
			}

			return new PermanentHotPixelCalcDetailedResults(serialNumber, PermanentHotPixelResultError.Success,
															hotPixels, indHotPixels, histogram);
		}

		/// <summary>
		/// A pixel qualifies at or above the threshold, but a neighbour counts only when it is
		/// strictly above. With threshold 200, mean 100 and SD 5, a pixel of 250 with no counted
		/// neighbours goes to the individual list with an SDs value of 30.
		/// </summary>
		private static void AddIfHotPixel(int iPixel, double hpValue, IStats stats, ushort[] rawArray, IArray<int> offsets, SimpleArray<IPermanentHotPixelInfo> hotPixels, SimpleArray<IPermanentHotPixelInfo> indHotPixels, Histogram histogram)
		{
			double value = rawArray[iPixel];
			if (value < hpValue)
			{
				return;
			}

			int nNbr = 0;
			foreach (int offset in offsets)
			{
				if (rawArray[iPixel + offset] > hpValue)
				{
					nNbr += 1;
				}
			}
			if (nNbr == 0)
			{
				indHotPixels.Add(new PermanentHotPixelInfo(iPixel, nNbr, value, (value - stats.Mean) / stats.SD));
			}
			else
			{
				hotPixels.Add(new PermanentHotPixelInfo(iPixel, nNbr, value, (value - stats.Mean) / stats.SD));
			}
			histogram.AddData(nNbr);
		}
	}
}
