using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// A double value kept between Min and Max, with the step an editor uses.
	/// </summary>
	public class Range : IRange
	{
		double min;
		double max;
		double increment;
		double value;

		public Range(double min, double max, double increment, double value)
		{
			this.min = min;
			this.max = max;
			this.increment = increment;
			this.value = Bound(value);
		}

		private double Bound(double toBound)
		{
			return Math.Max(min, Math.Min(max, toBound));
		}

		private void Update(ref double current, double newValue, EventHandler handler)
		{
			if (current == newValue)
				return;

			current = newValue;
			Tools.FireHandler(handler, this);
		}

		public double Min
		{
			get { return min; }
			set
			{
				Update(ref min, value, MinChanged);
				Value = this.value;
			}
		}

		public double Max
		{
			get { return max; }
			set
			{
				Update(ref max, value, MaxChanged);
				Value = this.value;
			}
		}

		public double Increment
		{
			get { return increment; }
			set { Update(ref increment, value, IncrementChanged); }
		}

		public double Value
		{
			get { return value; }
			set { Update(ref this.value, Bound(value), ValueChanged); }
		}

		public event EventHandler ValueChanged;

		public event EventHandler MinChanged;

		public event EventHandler MaxChanged;

		public event EventHandler IncrementChanged;
	}
}
