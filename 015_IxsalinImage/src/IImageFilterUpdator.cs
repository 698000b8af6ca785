/*
 * Extends IImageFilter with Update, which takes an image.
 */
namespace Ixsalin.Image
{
	public interface IImageFilterUpdator : IImageFilter
	{
		void Update(IImage image);
	}
}
