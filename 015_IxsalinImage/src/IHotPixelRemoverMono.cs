/*
 * Removes hot pixels from a single pixel list.
 */
namespace Ixsalin.Image
{
	public interface IHotPixelRemoverMono
	{
		void RemoveHotPixels(IPixelList pixels);
	}
}
