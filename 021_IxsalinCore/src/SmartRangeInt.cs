/*
 * Specialises the generic range types for int as empty, holder, single-threaded and ThreadSafe
 * ranges, each built through static factories that pass ValueMaths.Int to the base class.
 * Extension methods add start and end checks that compare the current value with the range's Min
 * and Max handlers. The ThreadSafe factories need a timing helper, and their ranges pick up new
 * settings only on the base class's next timing cycle.
 */
namespace Ixsalin.Core
{
	#region range int
	#region empty
	public class SmartRangeIntEmpty : SmartRangeBaseEmpty<int>, ISmartRangeInt
	{
	}
	#endregion empty

	#region holder
	public class SmartRangeIntHolder : SmartRangeBaseHolder<int>, ISmartRangeInt
	{
		public SmartRangeIntHolder() : base()
		{
		}

		public SmartRangeIntHolder(ISmartRangeInt range) : base()
		{
			SetFrom(range);
		}
	}
	#endregion holder

	#region extender
	public static class ISmartRangeIntExtender
	{
		/// <summary>
		/// Uses exact int equality, so this is true only when the value sits on Min, for example
		/// Min 0 and Value 0.
		/// </summary>
		public static bool IsAtStart(this ISmartRangeInt range)
		{
			return range.Value.Value == range.Min.Value;
		}

		/// <summary>
		/// True only when Value equals Max exactly: with min 0, max 10 and increment 3, a value of
		/// 9 is not at the end even though no full step remains.
		/// </summary>
		public static bool IsAtEnd(this ISmartRangeInt range)
		{
			return range.Value.Value == range.Max.Value;
		}
	}
	#endregion extender

	#region simple
	public class SmartRangeInt : SmartRangeBase<int>, ISmartRangeInt
	{
		#region public members
		#region static members
		public static ISmartRangeInt Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private SmartRangeInt()
			: base(ValueMaths.Int)
		{
		}

		private SmartRangeInt(int min, int max, int initValue, int increment)
			: base(min, max, initValue, increment, ValueMaths.Int)
		{
		}

		private SmartRangeInt(params int[] list)
			: base(ValueMaths.Int, list)
		{
		}
		#endregion ctor
		#region operations
		/// <summary>
		/// increment defaults to 1 here, so CreateLinear(0, 10, 5) gets a step of 1; the ThreadSafe
		/// factory below has no such default.
		/// </summary>
		public static SmartRangeInt CreateLinear(int min, int max, int initValue, int increment = 1)
		{
			return new SmartRangeInt(min, max, initValue, increment);
		}

		public static SmartRangeInt CreateList(params int[] list)
		{
			return new SmartRangeInt(list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeInt empty = new SmartRangeIntEmpty();
		#endregion private members
	}
	#endregion simple

	#region thread safe
	public class ThreadSafeSmartRangeInt : ThreadSafeSmartRangeBase<int>, ISmartRangeInt
	{
		#region public members
		#region static members
		public static ISmartRangeInt Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private ThreadSafeSmartRangeInt(ITimingHelper timing)
			: base(timing, ValueMaths.Int)
		{
		}

		private ThreadSafeSmartRangeInt(ITimingHelper timing, int min, int max, int initValue, int increment)
			: base(timing, min, max, initValue, increment, ValueMaths.Int)
		{
		}

		private ThreadSafeSmartRangeInt(ITimingHelper timing, params int[] list)
			: base(timing, ValueMaths.Int, list)
		{
		}
		#endregion ctor
		#region operations
		/// <summary>
		/// The caller must give increment here, since this overload has no default.
		/// </summary>
		public static ThreadSafeSmartRangeInt CreateLinear(ITimingHelper timing, int min, int max, int initValue, int increment)
		{
			return new ThreadSafeSmartRangeInt(timing, min, max, initValue, increment);
		}

		public static ThreadSafeSmartRangeInt CreateList(ITimingHelper timing, params int[] list)
		{
			return new ThreadSafeSmartRangeInt(timing, list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeInt empty = new SmartRangeIntEmpty();
		#endregion private members
	}
	#endregion thread safe
	#endregion range int
}
