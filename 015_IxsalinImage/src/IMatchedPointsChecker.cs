using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Decides whether a set of matched point pairs (One from the first set, Two from the second) is acceptable.
    /// </summary>
    public interface IMatchedPointsChecker
    {
        bool CheckPoints(IArray<IPointPair> matchedPairs);
    }
}
