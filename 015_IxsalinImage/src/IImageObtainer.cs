/*
 * Loads an image from a file, optionally with an explicit file type.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageObtainer
	{
		IImage GetImage(string file);
		IImage GetImage(string file, FileType type);
	}
}
