/*
 * Reads a FITS file into an image and hands back the raw pixel buffer through the ref argument.
 */
namespace Ixsalin.Image
{
	public interface IFITSReader
	{
		IImage ReadImage(string path, ref ushort[] rawPixels, double exposureSecs = 1, int x = 0, int y = 0);
	}
}
