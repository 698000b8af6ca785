/*
 * Specialises the generic range types for uint as empty, holder, single-threaded and ThreadSafe
 * ranges, built only through static factories that pass ValueMaths.UInt to the base class.
 * Extension methods report whether the current value equals the range's Min or Max. ThreadSafe
 * instances take a timing helper. They start using their linear or list settings on the base
 * class's next timing cycle, not at construction.
 */
namespace Ixsalin.Core
{
	#region range uint
	#region empty
	public class SmartRangeUIntEmpty : SmartRangeBaseEmpty<uint>, ISmartRangeUInt
	{
	}
	#endregion empty

	#region holder
	public class SmartRangeUIntHolder : SmartRangeBaseHolder<uint>, ISmartRangeUInt
	{
		public SmartRangeUIntHolder() : base()
		{
		}

		public SmartRangeUIntHolder(ISmartRangeUInt range) : base()
		{
			SetFrom(range);
		}
	}
	#endregion holder

	#region extender
	public static class ISmartRangeUIntExtender
	{
		/// <summary>
		/// Compares with exact uint equality; for a list range such as 2, 4, 8 it is true only
		/// while the value is 2.
		/// </summary>
		public static bool IsAtStart(this ISmartRangeUInt range)
		{
			return range.Value.Value == range.Min.Value;
		}

		/// <summary>
		/// True only when the value equals Max exactly, for example 8 in the list 2, 4, 8. With min
		/// 0, max 10 and increment 4, a value of 8 does not count as the end.
		/// </summary>
		public static bool IsAtEnd(this ISmartRangeUInt range)
		{
			return range.Value.Value == range.Max.Value;
		}
	}
	#endregion extender

	#region simple
	public class SmartRangeUInt : SmartRangeBase<uint>, ISmartRangeUInt
	{
		#region public members
		#region static members
		public static ISmartRangeUInt Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private SmartRangeUInt()
			: base(ValueMaths.UInt)
		{
		}

		private SmartRangeUInt(uint min, uint max, uint initValue, uint increment)
			: base(min, max, initValue, increment, ValueMaths.UInt)
		{
		}

		private SmartRangeUInt(params uint[] list)
			: base(ValueMaths.UInt, list)
		{
		}
		#endregion ctor
		#region operations
		/// <summary>
		/// When increment is left out, 1 is passed to the base class; the ThreadSafe factory below
		/// requires it.
		/// </summary>
		public static SmartRangeUInt CreateLinear(uint min, uint max, uint initValue, uint increment = 1)
		{
			return new SmartRangeUInt(min, max, initValue, increment);
		}

		public static SmartRangeUInt CreateList(params uint[] list)
		{
			return new SmartRangeUInt(list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeUInt empty = new SmartRangeUIntEmpty();
		#endregion private members
	}
	#endregion simple

	#region thread safe
	public class ThreadSafeSmartRangeUInt : ThreadSafeSmartRangeBase<uint>, ISmartRangeUInt
	{
		#region public members
		#region static members
		public static ISmartRangeUInt Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private ThreadSafeSmartRangeUInt(ITimingHelper timing)
			: base(timing, ValueMaths.UInt)
		{
		}

		private ThreadSafeSmartRangeUInt(ITimingHelper timing, uint min, uint max, uint initValue, uint increment)
			: base(timing, min, max, initValue, increment, ValueMaths.UInt)
		{
		}

		private ThreadSafeSmartRangeUInt(ITimingHelper timing, params uint[] list)
			: base(timing, ValueMaths.UInt, list)
		{
		}
		#endregion ctor
		#region operations
		public static ThreadSafeSmartRangeUInt CreateLinear(ITimingHelper timing, uint min, uint max, uint initValue, uint increment)
		{
			return new ThreadSafeSmartRangeUInt(timing, min, max, initValue, increment);
		}

		public static ThreadSafeSmartRangeUInt CreateList(ITimingHelper timing, params uint[] list)
		{
			return new ThreadSafeSmartRangeUInt(timing, list);
		}
		#endregion operations
		#endregion public members
		#region private members
		/// <summary>
		/// This Empty instance is separate from SmartRangeUInt's, so the two Empty properties
		/// return different objects.
		/// </summary>
		private static ISmartRangeUInt empty = new SmartRangeUIntEmpty();
		#endregion private members
	}
	#endregion thread safe
	#endregion range uint
}
