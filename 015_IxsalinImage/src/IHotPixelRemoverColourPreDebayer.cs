/*
 * Removes hot pixels from raw data split into red, two green and blue planes. The raw data comes
 * as a ushort array or a pixel list, and the pixel-list overload also takes a hasExtraColumn flag.
 */
namespace Ixsalin.Image {
	public interface IHotPixelRemoverColourPreDebayer
	{
		void RemoveHotPixels(ushort[] pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue);
		void RemoveHotPixels(IPixelList pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue, bool hasExtraColumn);
	}
}
