/*
 * Removes hot pixels from the separate red, green and blue planes of a colour image.
 */
namespace Ixsalin.Image
{
	public interface IHotPixelRemoverColour
	{
		void RemoveHotPixels(IPixelList red, IPixelList green, IPixelList blue);
	}
}
