/*
 * Filters a colour image using the given details, either into another colour image or into a byte
 * pointer. The pointer overload takes a gap that defaults to 1.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageFilterColour
	{
		void FilterImage(IColourImage toFilter, IColourImage result, IImageFilterDetails filterDetails);
		void FilterImage(IColourImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1);
	}
}
