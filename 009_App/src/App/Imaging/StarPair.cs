/*
 * Stores two star statistics with a given distance. At construction it computes the biv result of
 * their Pixels values and keeps one of their two Mean values. Because StarPair is a struct, copies
 * duplicate these fields but still refer to the same two statistics objects.
 */
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Management;

namespace App.Imaging
{
	public struct StarPair
		: IFrameCalc
	{
		private IFrameStatistics first;
		private IFrameStatistics second;
		private double distance;
		private double maxMagnitude;
		private ShiftVector shift;

		public StarPair(IFrameStatistics a, IFrameStatistics b, double distance)
		{
			first = a;
			second = b;
			this.distance = distance;
			shift = Vector2.biv(b.Pixels, a.Pixels);
			// Keeps the smaller of the two means. For a.Mean 3 and b.Mean 5 the test is true and 3
			// is stored. When the means are equal, a.Mean is stored.
			if (!(a.Mean > b.Mean)) {
				maxMagnitude = a.Mean;
			} else {
				maxMagnitude = b.Mean;
			}
		}

		public override string ToString()
		{
			return string.Format(EncodedResources.sp(6201), (object)distance);
		}

		public IFrameStatistics First2
		{
			get
			{
				return first;
			}
		}

		public IFrameStatistics Second2
		{
			get
			{
				return second;
			}
		}

		public double Distance
		{
			get
			{
				return distance;
			}
		}

		public double MaxMagnitude
		{
			get
			{
				return maxMagnitude;
			}
		}

		public ShiftVector Shift
		{
			get
			{
				return shift;
			}
		}
	}
}
