/*
 * Implements a range whose configuration can be replaced while it is in use, with the swap applied
 * on a timing cycle. SetLinear and SetList build a new linear or list value control under a lock
 * and flag it as pending. Cycle, registered through AddRepeat, installs the pending control on the
 * next tick: it shuts down the old control and repoints a long-lived holder at the new one. Every
 * public member reads through that holder, so callers keep the same Value, Min, Max and step
 * actions across changes. Until the first cycle after construction the holder is empty.
 */
using System.Linq;

namespace Ixsalin.Core
{
	public class ThreadSafeSmartRangeBase<T> : BaseTimeListener, ISmartRangeBase<T>
	{
		private ITimingHelper timing;
		private IValueMaths<T> maths;

		/// <summary>
		/// This holder stays the same object for the life of the range; only its inner wrappers are
		/// repointed.
		/// </summary>
		private ValueControlHolder valueControlHolder;
		/// <summary>
		/// Guards newVC and vcHasChanged between the setters and Cycle, and guards the swap itself.
		/// </summary>
		private object padlock;
		private IValueControl currentVC;
		private IValueControl newVC;
		private bool vcHasChanged;

		#region ctor
		protected ThreadSafeSmartRangeBase(ITimingHelper timing, IValueMaths<T> maths) : base(timing)
		{
			this.timing = timing;
			this.maths = maths;
			vcHasChanged = false;

			padlock = new object();
			valueControlHolder = new ValueControlHolder();
			AddRepeat(Cycle, "ThreadSafeSmartRangeBase-Cycle");
		}

		protected ThreadSafeSmartRangeBase(ITimingHelper timing, T min, T max, T initValue, T increment,
			IValueMaths<T> maths)
			: this(timing, maths)
		{
			SetLinear(min, max, initValue, increment);
		}

		protected ThreadSafeSmartRangeBase(ITimingHelper timing, IValueMaths<T> maths, params T[] list)
			: this(timing, maths)
		{
			SetList(list);
		}

		protected ThreadSafeSmartRangeBase(ITimingHelper timing, IValueMaths<T> maths, IArray<T> list)
			: this(timing, maths)
		{
			SetList(list);
		}
		#endregion ctor

		#region private methods
		private void Cycle()
		{
			// This check runs without the lock, so idle ticks skip taking it; a change flagged
			// just after the check is picked up on the following tick.
			if(!vcHasChanged)
				return;

			lock(padlock)
			{
				// Only ValueControlBase instances have Shutdown; on the first install currentVC is
				// null and the cast gives null.
				ValueControlBase vcB = currentVC as ValueControlBase;

				if(vcB != null)
					vcB.Shutdown();

				currentVC = newVC;
				// If SetLinear or SetList ran more than once between ticks, only the control from
				// the last call reaches this point.
				newVC = null;
				
				// Repoints the Min, Max, Value and step-action wrappers that callers already hold.
				valueControlHolder.Set(currentVC);

				vcHasChanged = false;
			}
		}

		public void SetLinear(T min, T max, T initValue, T increment)
		{
			lock(padlock)
			{
				// The control is built here on the caller's thread but is not visible through the
				// public members until Cycle runs.
				newVC = new ValueControlLinear(timing, min, max, initValue, increment, maths);
				vcHasChanged = true;
			}
		}

		public void SetList(params T[] toSet)
		{
			lock(padlock)
			{
				newVC = new ValueControlList(timing, maths, toSet);
				vcHasChanged = true;
			}
		}

		public void SetList(IArray<T> toSet)
		{
			lock(padlock)
			{
				newVC = new ValueControlList(timing, maths, toSet);
				vcHasChanged = true;
			}
		}
		#endregion private methods
		#region public members
		#region contents
		//holder
		#region holder class
		private class ValueControlHolder : IValueControl
		{
			/// <summary>
			/// Kept only for Prev, which is read through on each call; every other member goes
			/// through a wrapper.
			/// </summary>
			IValueControl valueControl;
			SmartHandlerHolder<T> min;
			SmartHandlerHolder<T> max;
			SmartSettableHandlerHolder<T> value;
			SmartActionHolder goForward;
			SmartActionHolder goBack;

			public ValueControlHolder()
			{
				min = new SmartHandlerHolder<T>();
				max = new SmartHandlerHolder<T>();
				value = new SmartSettableHandlerHolder<T>();
				goForward = new SmartActionHolder();
				goBack = new SmartActionHolder();
			}

			public void Clear()
			{
				Set(null);
			}

			public void Set(IValueControl toHold)
			{
				valueControl = toHold;

				if(toHold == null)
				{
					min.Clear();
					max.Clear();
					value.Clear();
					goForward.Clear();
					goBack.Clear();

					return;
				}

				min.SetHandler(toHold.Min);
				max.SetHandler(toHold.Max);
				value.SetHandler(toHold.Value);
				goForward.SetAction(toHold.GoForward);
				goBack.SetAction(toHold.GoBack);
			}

			public ISmartHandler<T> Min
			{
				get { return min; }
			}

			public ISmartHandler<T> Max
			{
				get { return max; }
			}

			public ISetableSmartHandler<T> Value
			{
				get { return value; }
			}

			public T Prev
			{
				get
				{
					if(valueControl != null)
						return valueControl.Prev;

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
		}
		#endregion holder class

		//value base
		#region ValueControl classes
		private class ValueControlBase : BaseListener
		{
			T prevBuffer;
			ThreadSafeSmartHandlerBounded<T> value;

			protected ValueControlBase(ITimingHelper timing, T min, T max, T value, IValueMaths<T> maths)
			{
				this.value = new ThreadSafeSmartHandlerBounded<T>(timing, min, max, value, maths);
				// Before any update Prev equals the start value, and prevBuffer holds the value
				// Prev will take next.
				Prev = value;
				prevBuffer = value;
				AddListen(Value, OnValueUpdated, false);
			}

			protected void Update(T min, T max, T value)
			{
				this.value.Update(min, max, value);
			}

			private void OnValueUpdated()
			{
				// Shifts by one on each update: with start 5, setting 7 gives Prev 5, then setting
				// 9 gives Prev 7.
				Prev = prevBuffer;
				prevBuffer = Value.Value;
			}

			public ISetableSmartHandler<T> Value { get { return value; } }

			public T Prev { get; private set; }
		}

		//list
		private class ValueControlList : ValueControlBase, IValueControl
		{
			int index;
			IArray<T> values;
			ThreadSafeSmartHandler<T> min;
			ThreadSafeSmartHandler<T> max;
			IValueMaths<T> maths;

			ThreadSafeSmartHandler<bool> canGoForward;
			ThreadSafeSmartHandler<bool> canGoBack;

			public ValueControlList(ITimingHelper timing, IValueMaths<T> maths, params T[] values) :
				this(timing, maths, new SimpleArray<T>(values))
			{
			}

			/// <summary>
			/// The base takes values[0] and values[Count - 1] as bounds and values[0] as the start
			/// value, so these entries are read before SetValues stores the list.
			/// </summary>
			public ValueControlList(ITimingHelper timing, IValueMaths<T> maths, IArray<T> values) :
				base(timing, values[0], values[values.Count - 1], values[0], maths)
			{
				this.maths = maths;
				min = new ThreadSafeSmartHandler<T>(timing);
				max = new ThreadSafeSmartHandler<T>(timing);

				canGoForward = new ThreadSafeSmartHandler<bool>(timing);
				canGoBack = new ThreadSafeSmartHandler<bool>(timing);

				GoForward = new SmartAction(OnGoForward, canGoForward);
				GoBack = new SmartAction(OnGoBack, canGoBack);

				SetValues(values);

				// Re-checks the index whenever Value changes. A value set from outside that hits a
				// list entry selects that entry, and one between entries sets index to -1.
				AddListen(Value, AssertValue, false);

				AssertValue();

				// Navigation starts at the first entry, matching the start value passed to the
				// base.
				SetIndex(0);
			}

			private void AssertValue()
			{
				// Clamps the value into the first-to-last span before looking it up; only exact
				// matches by maths.AreEqual give an index.
				Value.Value = maths.Bound(Value.Value, values[0], values.Last);

				T cv = Value.Value;
				int toAssert = values.Count;

				for(int i = 0; i < toAssert; i++)
				{
					if(maths.AreEqual(cv, values[i]))
					{
						SetIndex(i);
						return;
					}
				}

				SetIndex(-1);
			}

			public void SetValues(params T[] values)
			{
				SetValues(new SimpleArray<T>(values));
			}

			public void SetValues(IArray<T> values)
			{
				this.values = values;

				// An empty list sets Min and Max to default(T).
				if(this.values.Count == 0)
				{
					min.Value = default(T);
					max.Value = default(T);
				}
				else
				{
					min.Value = values[0];
					max.Value = values.Last;
				}

				AssertValue();
			}

			/// <summary>
			/// index -1 means the value lies between entries. For three entries, index 0 gives back
			/// false and forward true, 1 gives both true, and 2 gives back true and forward false.
			/// Fewer than two entries disables both.
			/// </summary>
			private void SetIndex(int index)
			{
				this.index = index;

				if(index < 0)
				{
					// With -1 and two or more entries these stay true, since none of the later
					// branches change them.
					canGoBack.Value = true;
					canGoForward.Value = true;
				}

				int valCount = values.Count;

				if(valCount < 2)
				{
					canGoBack.Value = false;
					canGoForward.Value = false;

					return;
				}

				if(index == 0)
				{
					canGoBack.Value = false;
					canGoForward.Value = true;

					return;
				}

				if(index > 0)
				{
					canGoBack.Value = true;
					canGoForward.Value = (index != valCount - 1);
				}
			}

			private void OnGoBack()
			{
				if(index == 0)
					return;

				if(index > 0)
				{
					Value.Value = values[--index];
					SetIndex(index);

					return;
				}

				// The value lies between entries, so it moves to the nearest entry below it, or to
				// the first entry if it is below the whole list. With 1, 3, 5 and value 4, the
				// scan stops at i = 2 (4 < 5) and moves to 3, index 1.
				T cv = Value.Value;
				int valueCount = values.Count;

				if(maths.IsLessThan(cv, values[0]))
				{
					Value.Value = values[0];
					SetIndex(0);

					return;
				}

				for(int i = 1; i < valueCount; i++)
				{
					if(maths.IsLessThan(cv, values[i]))
					{
						Value.Value = values[i - 1];
						SetIndex(i - 1);

						return;
					}
				}
			}

			private void OnGoForward()
			{
				int valueCount = values.Count;

				// Already on the last entry, so there is nothing to do.
				if(index == (valueCount - 1))
					return;

				if(index >= 0)
				{
					Value.Value = values[++index];
					SetIndex(index);

					return;
				}

				// The value lies between entries, so it moves to the nearest entry above it, or to
				// the last if it lies above the second-to-last. With 1, 3, 5 and value 2, the scan
				// runs down from i = 1 and stops at i = 0 (2 > 1), moving to 3, index 1.
				T cv = Value.Value;

				if(maths.IsMoreThan(cv, values[valueCount - 2]))
				{
					Value.Value = values[valueCount - 1];
					SetIndex(valueCount - 1);

					return;
				}

				for(int i = valueCount - 2; i >= 0; --i)
				{
					if(maths.IsMoreThan(cv, values[i]))
					{
						Value.Value = values[i + 1];
						SetIndex(i + 1);

						return;
					}
				}
			}

			public ISmartHandler<T> Min
			{
				get { return min; }
			}

			public ISmartHandler<T> Max
			{
				get { return max; }
			}

			public ISmartAction GoForward { get; private set; }

			public ISmartAction GoBack { get; private set; }
		}

		//linear
		private class ValueControlLinear : ValueControlBase, IValueControl
		{
			/// <summary>
			/// These are separate from the bounded value handler, which gets its own copy of min
			/// and max in the base constructor; Set updates both.
			/// </summary>
			ThreadSafeSmartHandler<T> min;
			ThreadSafeSmartHandler<T> max;
			T increment;
			IValueMaths<T> maths;

			ThreadSafeSmartHandler<bool> canGoForward;
			ThreadSafeSmartHandler<bool> canGoBack;

			public ValueControlLinear(ITimingHelper timing, T min, T max, T initValue, T increment, IValueMaths<T> maths)
				: base(timing, min, max, initValue, maths)
			{
				this.maths = maths;

				this.min = new ThreadSafeSmartHandler<T>(timing, min);
				this.max = new ThreadSafeSmartHandler<T>(timing, max);
				this.increment = increment;

				canGoForward = new ThreadSafeSmartHandler<bool>(timing, false);
				canGoBack = new ThreadSafeSmartHandler<bool>(timing, false);
				GoForward = new SmartAction(OnGoForward, canGoForward);
				GoBack = new SmartAction(OnGoBack, canGoBack);

				AddListen(Value, AssertButtons, true);
			}

			/// <summary>
			/// Min and Max must hold the new limits before AssertButtons compares initValue with
			/// them, so they are set first.
			/// </summary>
			public void Set(T min, T max, T initValue, T increment)
			{
				this.min.Value = min;
				this.max.Value = max;
				this.increment = increment;
				Update(min, max, initValue);
				AssertButtons(initValue);
			}

			private void OnGoForward()
			{
				// Steps by one increment through maths.Add; this class's Min and Max are not
				// consulted here, and the bounded Value handler receives the result.
				Value.Value = maths.Add(Value.Value, increment);
			}

			private void OnGoBack()
			{
				Value.Value = maths.Subtract(Value.Value, increment);
			}

			private void AssertButtons(T value)
			{
				// Disables a direction only when the value equals that limit exactly: with min 0,
				// max 10 and increment 3, a value of 9 still allows forward.
				canGoForward.Value = !maths.AreEqual(Max.Value, value);
				canGoBack.Value = !maths.AreEqual(Min.Value, value);
			}

			public ISmartHandler<T> Min
			{
				get { return min; }
			}

			public ISmartHandler<T> Max
			{
				get { return max; }
			}

			public ISmartAction GoForward { get; private set; }

			public ISmartAction GoBack { get; private set; }
		}
		#endregion ValueControl classes

		//interfaces
		#region interfaces
		private interface IValueControl
		{
			ISmartHandler<T> Min { get; }

			ISmartHandler<T> Max { get; }
			
			ISetableSmartHandler<T> Value { get; }
			
			T Prev { get; }
			
			ISmartAction GoForward { get; }
			
			ISmartAction GoBack { get; }
		}
		#endregion interfaces
		#endregion contents
		#region interfaces
		/// <summary>
		/// Each of these returns the holder's wrapper, not the current control's handler, so the
		/// reference stays valid after SetLinear or SetList swaps the control.
		/// </summary>
		public ISmartHandler<T> Min
		{
			get
			{
				return valueControlHolder.Min;
			}
		}

		public ISmartHandler<T> Max
		{
			get
			{
				return valueControlHolder.Max;
			}
		}

		public ISetableSmartHandler<T> Value
		{
			get
			{
				return valueControlHolder.Value;
			}
		}

		public T Prev
		{
			get
			{
				return valueControlHolder.Prev;
			}
		}

		public ISmartAction GoForward
		{
			get
			{
				return valueControlHolder.GoForward;
			}
		}

		public ISmartAction GoBack
		{
			get
			{
				return valueControlHolder.GoBack;
			}
		}

		#endregion interfaces
		#endregion public members
	}
}
