/*
 * Removes hot pixels from a raw buffer given as a ushort pointer with its width and height.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IHotPixelRemoverColourPreDebayer2
	{
		void RemoveHotPixels(IUShortPointer pixels, int width, int height);
	}
}
