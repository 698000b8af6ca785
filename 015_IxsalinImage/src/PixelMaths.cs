/*
 * Subtracts one pixel list from another in place, clamping at zero: 100 minus 30 gives 70, and 20
 * minus 30 gives 0. Lists of different sizes return false and are left unchanged.
 */
namespace Ixsalin.Image
{
	public class PixelMaths
	{
		public static bool SubtractFrom(IPixelList one, IPixelList toRemove)
		{
			int nmrPixelOne = one.NmrPixel;
			int nmrToRemove = toRemove.NmrPixel;
			if (nmrPixelOne != nmrToRemove)
			{
				return false;
			}
			ushort[] rawOne    = one.RawArray;
			ushort[] rawRemove = toRemove.RawArray;
			for (int i = 0; i < nmrPixelOne; ++i)
			{
				ushort vOne    = rawOne[i];
				ushort vRemove = rawRemove[i];
				if (vOne <= vRemove)
				{
					rawOne[i] = 0;
				}
				else
				{
					rawOne[i] -= vRemove;
				}
			}
			return true;
		}
	}
}
