/*
 * Immutable record of one detected hot pixel: its row-major index, how many neighbours were also
 * hot, its raw value, and how many standard deviations it lies above the mean.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelInfo: IPermanentHotPixelInfo
	{
		public PermanentHotPixelInfo(int iPixel, int nNeighbour, double value, double sds) 
		{
			PixelIndex = iPixel;
			NmrNeighbour = nNeighbour;
			Value = value;
			SDs = sds;
		}

		public int PixelIndex { get; private set; }

		public int NmrNeighbour { get; private set; }

		public double Value { get; private set; }

		public double SDs { get; private set; }
	}
}
