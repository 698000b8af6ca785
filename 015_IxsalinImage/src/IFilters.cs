/*
 * Wraps the list of filters as a single read-only array property.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFilters
	{
		IArray<IFilter> Values { get; }
	}
}
