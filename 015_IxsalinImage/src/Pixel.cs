/*
 * PixelMax is 65535, the largest ushort, and NmrPixelValue, 65536, counts every possible pixel
 * value.
 */
namespace Ixsalin.Image
{
	public class Pixel
	{
		public const int PixelMax = ushort.MaxValue;
		public const int NmrPixelValue = PixelMax + 1;
	}
}
