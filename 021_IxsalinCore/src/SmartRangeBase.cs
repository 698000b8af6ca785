namespace Ixsalin.Core
{
	public class SmartRangeBaseEmpty<T> : ISmartRangeBase<T>
	{
		private SmartSetableHandlerEmpty<T> value;

		public SmartRangeBaseEmpty()
		{
			value = new SmartSetableHandlerEmpty<T>();
			Min = new SmartHandler<T>();
			Max = new SmartHandler<T>();
		}

		public ISetableSmartHandler<T> Value
		{
			get { return value; }
		}

		/// <summary>
		/// An empty range records no earlier value, so Prev just mirrors the current one.
		/// </summary>
		public T Prev
		{
			get { return value.Value; }
		}

		public ISmartAction GoForward
		{
			get { return SmartAction.Empty; }
		}

		public ISmartAction GoBack
		{
			get { return SmartAction.Empty; }
		}

		public ISmartHandler<T> Min { get; private set; }

		public ISmartHandler<T> Max { get; private set; }
	}

	public class SmartRangeBaseHolder<T> : ISmartRangeBase<T>
	{
		private ISmartRangeBase<T> range;
		private SmartSettableHandlerHolder<T> value;
		private SmartActionHolder goForward;
		private SmartActionHolder goBack;
		private SmartHandlerHolder<T> min;
		private SmartHandlerHolder<T> max;

		/// <summary>
		/// A null toHold skips SetFrom, leaving every wrapper empty.
		/// </summary>
		public SmartRangeBaseHolder(ISmartRangeBase<T> toHold = null)
		{
			value = new SmartSettableHandlerHolder<T>();
			goForward = new SmartActionHolder();
			goBack = new SmartActionHolder();
			min = new SmartHandlerHolder<T>();
			max = new SmartHandlerHolder<T>();

			if(toHold != null)
				SetFrom(toHold);
		}

		public void Clear()
		{
			SetFrom(null);
		}

		public void SetFrom(ISmartRangeBase<T> toHold)
		{
			// The held range is kept only for Prev; every other member goes through the wrappers.
			range = toHold;

			if(toHold == null)
			{
				value.Clear();
				goForward.Clear();
				goBack.Clear();
				min.Clear();
				max.Clear();

				return;
			}

			min.SetHandler(toHold.Min);
			max.SetHandler(toHold.Max);
			value.SetHandler(toHold.Value);
			goForward.SetAction(toHold.GoForward);
			goBack.SetAction(toHold.GoBack);
		}

		public ISetableSmartHandler<T> Value
		{
			get { return value; }
		}

		/// <summary>
		/// Reads the held range on each call rather than through a wrapper, and gives default(T)
		/// when nothing is held.
		/// </summary>
		public T Prev
		{
			get
			{
				if(range != null)
					return range.Prev;

				return default(T);
			}
		}

		public ISmartAction GoForward
		{
			get { return goForward; }
		}

		public ISmartAction GoBack
		{
			get { return goBack; }
		}

		public ISmartHandler<T> Min
		{
			get { return min; }
		}

		public ISmartHandler<T> Max
		{
			get { return max; }
		}
	}
}
