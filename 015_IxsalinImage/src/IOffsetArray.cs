/*
 * Two-index indexer that returns an integer array for each (i, j) pair.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IOffsetArray
    {
        IArray<int> this[int i, int j] { get; }
    }
}
