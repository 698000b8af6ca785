/*
 * Filters a mono image into either a pixel list editor or a byte pointer. Both overloads take a
 * gap that defaults to 1.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageFilterMono
	{
		void FilterImage(IMonoImage toFilter, IPixelListEditor result, IImageFilterDetails filterDetails, int gap = 1);
		void FilterImage(IMonoImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1);
	}
}
