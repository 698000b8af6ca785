/*
 * Overwrites each listed hot pixel in place with the rounded mean of its colour or mono
 * neighbours, chosen by image type. When the lists come from PermanentHotPixelList, neighbours
 * exclude the other hot pixels, so a value that was already replaced is never read again.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelRemover: IPermanentHotPixelRemover
	{
		public void RemoveHotPixels(IRawImage image, IArray<IPermanentHotPixel> hotPixels)
		{
			ImageType type = image.Type;
			unsafe
			{
				using (IUShortPointer pixelPtr = image.Pixels.CreatePixelPointer())
				{
					ushort* pixels = pixelPtr.Pointer;
					Stats stats = new Stats();
					foreach (IPermanentHotPixel hotPixel in hotPixels)
					{
						stats.Reset();
						foreach (int iPixel in type == ImageType.Colour ? hotPixel.ColourNeighbours : hotPixel.MonoNeighbours)
						{
							stats.AddData(pixels[iPixel]);
						}
						pixels[hotPixel.PixelIndex] = Equation.ClosestUShort(stats.Mean);
					}
				}
			}
		}

		public static IPermanentHotPixelRemover App = new PermanentHotPixelRemover();
	}
}
