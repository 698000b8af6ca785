/*
 * Specialises the generic range types for double as an empty range, a holder that forwards to
 * another double range, a single-threaded range and a ThreadSafe range driven by a timing helper.
 * Both concrete ranges have private constructors, so instances come only from the static
 * CreateLinear and CreateList factories. Each factory passes ValueMaths.Double so the base classes
 * can compare, add and bound doubles. Each concrete class keeps its own shared Empty instance.
 */
using System;

namespace Ixsalin.Core
{
	#region range double
	#region empty
	public class SmartRangeDoubleEmpty : SmartRangeBaseEmpty<double>, ISmartRangeDouble
	{
	}
	#endregion empty

	#region holder
	public class SmartRangeDoubleHolder : SmartRangeBaseHolder<double>, ISmartRangeDouble
	{
		public SmartRangeDoubleHolder() : base()
		{
		}

		/// <summary>
		/// base() leaves the holder empty; SetFrom then points it at range, and a null range just
		/// clears it again.
		/// </summary>
		public SmartRangeDoubleHolder(ISmartRangeDouble range) : base()
		{
			SetFrom(range);
		}
	}
	#endregion holder

	#region simple
	public class SmartRangeDouble : SmartRangeBase<double>, ISmartRangeDouble
	{
		#region public members
		#region static members
		public static ISmartRangeDouble Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private SmartRangeDouble()
			: base(ValueMaths.Double)
		{
		}

		private SmartRangeDouble(double min, double max, double initValue, double increment)
			: base(min, max, initValue, increment, ValueMaths.Double)
		{
		}

		private SmartRangeDouble(params double[] list)
			: base(ValueMaths.Double, list)
		{
		}
		#endregion ctor
		#region operations
		/// <summary>
		/// min, max, initValue and increment go unchanged to the base class together with the
		/// double maths.
		/// </summary>
		public static SmartRangeDouble CreateLinear(double min, double max, double initValue, double increment)
		{
			return new SmartRangeDouble(min, max, initValue, increment);
		}

		public static SmartRangeDouble CreateList(params double[] list)
		{
			return new SmartRangeDouble(list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeDouble empty = new SmartRangeDoubleEmpty();
		#endregion private members
	}
	#endregion simple

	#region thread safe
	public class ThreadSafeSmartRangeDouble : ThreadSafeSmartRangeBase<double>, ISmartRangeDouble
	{
		#region public members
		#region static members
		public static ISmartRangeDouble Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private ThreadSafeSmartRangeDouble(ITimingHelper timing)
			: base(timing, ValueMaths.Double)
		{
		}

		private ThreadSafeSmartRangeDouble(ITimingHelper timing, double min, double max, double initValue, double increment)
			: base(timing, min, max, initValue, increment, ValueMaths.Double)
		{
		}

		private ThreadSafeSmartRangeDouble(ITimingHelper timing, params double[] list)
			: base(timing, ValueMaths.Double, list)
		{
		}
		#endregion ctor
		#region operations
		/// <summary>
		/// The range built here is not live at once: the base class installs the new value control
		/// only on its next timing cycle.
		/// </summary>
		public static ThreadSafeSmartRangeDouble CreateLinear(ITimingHelper timing, double min, double max, double initValue, double increment)
		{
			return new ThreadSafeSmartRangeDouble(timing, min, max, initValue, increment);
		}

		public static ThreadSafeSmartRangeDouble CreateList(ITimingHelper timing, params double[] list)
		{
			return new ThreadSafeSmartRangeDouble(timing, list);
		}
		#endregion operations
		#endregion public members
		#region private members
		/// <summary>
		/// This is a separate SmartRangeDoubleEmpty instance from the one behind
		/// SmartRangeDouble.Empty, so the two Empty properties return different objects.
		/// </summary>
		private static ISmartRangeDouble empty = new SmartRangeDoubleEmpty();
		#endregion private members
	}
	#endregion thread safe
	#endregion range double
}
