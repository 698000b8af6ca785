/*
 * Selects an image file for a save type and path, returning a bool.
 */
namespace Ixsalin.Image
{
	public interface IImageSaverFileSelector
	{
		bool SelectImageFile(ImageSaveType type, string path);
	}
}
