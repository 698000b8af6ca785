/*
 * Filtering outcome: images before and after, a memory-mapped file with its details, and whether
 * the pre-image is new.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageFilterResult
	{
		IImage PreFilter { get; }
		IImage PostFilter { get; }
		IIxsalinMemoryMappedFile MMF { get; }
		IImageDetails MMFDetails { get; }
		bool IsNewPreImage { get; }

	}
}
