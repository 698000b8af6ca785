/*
 * Turns a list of hot-pixel indices into PermanentHotPixel objects and gives each one the whole
 * list, so hot pixels, including the pixel itself, are never used as replacement neighbours.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelList: IPermanentHotPixelList
	{
		public static IPermanentHotPixelList Empty
		{
			get
			{
				return empty;
			}
		}

		public PermanentHotPixelList(IArray<int> hotPixelsValues, int width, int height)
		{
			hotPixels = new SimpleArray<IPermanentHotPixel>();
			foreach (int iPixel in hotPixelsValues)
			{
				hotPixels.Add(new PermanentHotPixel(iPixel, width, height, hotPixelsValues));
			}
		}

		public IArray<IPermanentHotPixel> Pixels
		{
			get
			{
				return hotPixels;
			}
		}

		private SimpleArray<IPermanentHotPixel> hotPixels;

		/// <summary>
		/// With no indices, no PermanentHotPixel is built, so width 0 never reaches the modulo in
		/// that constructor.
		/// </summary>
		private static IPermanentHotPixelList empty = new PermanentHotPixelList(SimpleArray<int>.Empty, 0, 0);
	}
}
