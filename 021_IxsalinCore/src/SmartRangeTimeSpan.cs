/*
 * Specialises the generic range types for TimeSpan as an empty range, a holder that forwards to
 * another TimeSpan range, and a single-threaded range. That range is built only through static
 * factories that pass ValueMaths.TimeSpan to the base class. Besides the min, max, start and step
 * form, a list range can come from a params array or from an existing IArray<TimeSpan>.
 */
using System;

namespace Ixsalin.Core
{
	#region range timespan
	#region empty
	public class SmartRangeTimeSpanEmpty : SmartRangeBaseEmpty<TimeSpan>, ISmartRangeTimeSpan
	{
	}
	#endregion empty

	#region holder
	public class SmartRangeTimeSpanHolder : SmartRangeBaseHolder<TimeSpan>, ISmartRangeTimeSpan
	{
		public SmartRangeTimeSpanHolder()
			: base()
		{
		}

		/// <summary>
		/// SetFrom attaches range after the empty base constructor; a null range leaves the holder
		/// cleared.
		/// </summary>
		public SmartRangeTimeSpanHolder(ISmartRangeTimeSpan range)
			: base()
		{
			SetFrom(range);
		}
	}
	#endregion holder

	#region simple
	public class SmartRangeTimeSpan : SmartRangeBase<TimeSpan>, ISmartRangeTimeSpan
	{
		#region public members
		#region static members

		public static ISmartRangeTimeSpan Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private SmartRangeTimeSpan()
			: base(ValueMaths.TimeSpan)
		{
		}

		private SmartRangeTimeSpan(TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment)
			: base(min, max, initValue, increment, ValueMaths.TimeSpan)
		{
		}

		private SmartRangeTimeSpan(params TimeSpan[] list)
			: base(ValueMaths.TimeSpan, list)
		{
		}

		private SmartRangeTimeSpan(IArray<TimeSpan> list)
			: base(ValueMaths.TimeSpan, list)
		{
		}
		#endregion ctor

		#region operations
		public static SmartRangeTimeSpan CreateLinear(TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment)
		{
			return new SmartRangeTimeSpan(min, max, initValue, increment);
		}

		public static SmartRangeTimeSpan CreateList(params TimeSpan[] list)
		{
			return new SmartRangeTimeSpan(list);
		}

		/// <summary>
		/// Hands the IArray to the base class as it is, for lists already held in that form rather
		/// than as an array.
		/// </summary>
		public static SmartRangeTimeSpan CreateList(IArray<TimeSpan> list)
		{
			return new SmartRangeTimeSpan(list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeTimeSpan empty = new SmartRangeTimeSpanEmpty();
		#endregion private members
	}
	#endregion simple
	#endregion range timespan
}
