/*
 * PairBuckets creates four lists of pe entries and one list of frame statistics at construction,
 * and nothing else assigns them. Stars hands out that live statistics list itself rather than a
 * copy. EmptyState is a class with no members.
 */
using Ixsalin.Core;

namespace App.Imaging
{
	class PairBuckets
	{
        ExtendedList<pe> pairsA;
        ExtendedList<pe> pairsB;
        ExtendedList<pe> pairsC;
        ExtendedList<IFrameStatistics> stars;
        ExtendedList<pe> pairsD;

		public PairBuckets()
		{
			pairsA = new ExtendedList<pe>();
			pairsB = new ExtendedList<pe>();
			pairsC = new ExtendedList<pe>();
			stars = new ExtendedList<IFrameStatistics>();
			pairsD = new ExtendedList<pe>();
		}

        public IItemList<IFrameStatistics> Stars
		{
			get
			{
				return stars;
			}
		}
	}

	public class EmptyState
	{
		public EmptyState()
		{
		}
	}
}
