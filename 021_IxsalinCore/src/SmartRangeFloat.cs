/*
 * Specialises the generic range types for float as an empty range, a holder that forwards to
 * another float range, and a range built only through CreateLinear or CreateList. Both factories
 * pass ValueMaths.Float to the base class. Empty returns one instance shared by every caller.
 */
namespace Ixsalin.Core
{
	#region range float
	#region empty
	public class SmartRangeFloatEmpty : SmartRangeBaseEmpty<float>, ISmartRangeFloat
	{
	}
	#endregion empty

	#region holder
	public class SmartRangeFloatHolder : SmartRangeBaseHolder<float>, ISmartRangeFloat
	{
		public SmartRangeFloatHolder() : base()
		{
		}

		/// <summary>
		/// After the empty base construction, SetFrom attaches range; a null range leaves the
		/// holder cleared.
		/// </summary>
		public SmartRangeFloatHolder(ISmartRangeFloat range) : base()
		{
			SetFrom(range);
		}
	}
	#endregion holder

	#region simple
	public class SmartRangeFloat : SmartRangeBase<float>, ISmartRangeFloat
	{
		#region public members
		#region static members
		public static ISmartRangeFloat Empty
		{
			get { return empty; }
		}
		#endregion static members

		#region ctor
		private SmartRangeFloat()
			: base(ValueMaths.Float)
		{
		}

		private SmartRangeFloat(float min, float max, float initValue, float increment)
			: base(min, max, initValue, increment, ValueMaths.Float)
		{
		}

		private SmartRangeFloat(params float[] list)
			: base(ValueMaths.Float, list)
		{
		}
		#endregion ctor
		#region operations
		public static SmartRangeFloat CreateLinear(float min, float max, float initValue, float increment)
		{
			return new SmartRangeFloat(min, max, initValue, increment);
		}

		/// <summary>
		/// params lets callers pass the entries inline or as an array.
		/// </summary>
		public static SmartRangeFloat CreateList(params float[] list)
		{
			return new SmartRangeFloat(list);
		}
		#endregion operations
		#endregion public members
		#region private members
		private static ISmartRangeFloat empty = new SmartRangeFloatEmpty();
		#endregion private members
	}
	#endregion simple
	#endregion range float
}
