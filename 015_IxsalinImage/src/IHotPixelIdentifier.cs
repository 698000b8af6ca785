/*
 * Finds hot pixels in a raw ushort buffer of width by height, using the stats passed in.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IHotPixelIdentifier
	{
		IArray<IHotPixelInfo> Identify(ushort[] pixels, int width, int height, IStats stats);
	}
}
