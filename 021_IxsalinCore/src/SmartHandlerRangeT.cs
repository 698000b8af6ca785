/*
 * Provides generic range models over ordered values. SmartHandlerRange<T> and SmartRangeHolder<T>
 * mirror the int versions, comparing through CompareTo. SmartRangeBase<T> switches between a
 * linear stepper and a list stepper, both built on ValueControlBase, which wraps a
 * SmartHandlerBounded value and tracks Prev. A ValueControlHolder republishes whichever stepper is
 * active through fixed holder objects, so outside listeners stay attached when the backing control
 * is replaced. Each stepper recomputes its GoForward/GoBack can-run flags after every value
 * change.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixsalin.Core;

// DO NOT OBSFUCATE CLASS NAMES USED FOR TYPE REFERENCING WHEN SAVING
// Xml System

namespace Ixsalin.Core
{

	/// <summary>
	/// Holds a value.
	/// </summary>
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	public class SmartHandlerRange<T> : BaseSimpleUpdatable, ISmartRange<T> where T : IComparable
	{
		T value;
		T prev;
		T initValue;

		SmartHandler<T> min;
		SmartHandler<T> max;

		public SmartHandlerRange( T min, T max, T value )
		{
			this.min = new SmartHandler<T>( min );
			this.max = new SmartHandler<T>( max );
			// Stored unclamped, as in the int version; only SetValue clamps.
			this.value = value;
			this.prev = value;
			this.initValue = value;
		}

		public void ClearValue()
		{
			SetValue( initValue );
		}

		public void SetValue( T value )
		{
			// Clamps through CompareTo: in a 0..10 range, 12 becomes 10 and -3 becomes 0. An
			// unchanged result returns early without touching Prev or firing.
			if( IsLessThan( value, min.Value ) )
				value = min.Value;

			if( IsGreaterThan( value, max.Value ) )
				value = max.Value;

			if( AreTheSame( this.value, value ) )
				return;

			prev = this.value;
			this.value = value;

			FireUpdated();
		}

		public void SetMin( T min )
		{
			Set( min, max, value );
		}

		public void SetMax( T max )
		{
			Set( min, max, value );
		}

		public void Set( T min, T max, T value )
		{
			// Unlike the int version, an inverted pair brings min down to max: Set(10, 5, 7) gives
			// a 5..5 range and value 5.
			if( IsGreaterThan( min, max ) )
				min = max;

			this.min.Value = min;
			this.max.Value = max;
			SetValue( value );
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public static bool IsGreaterThan( T value, T other )
		{
			return value.CompareTo( other ) > 0;
		}

		public static bool IsLessThan( T value, T other )
		{
			return value.CompareTo( other ) < 0;
		}

		public static bool AreTheSame( T value, T other )
		{
			return value.CompareTo( other ) == 0;
		}

		public T Value
		{
			get { return value; }
			set { SetValue( value ); }
		}

		public T Prev
		{
			get { return prev; }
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

	public class SmartRangeHolder<T> : SmartSettableHandlerHolder<T>, ISmartRange<T> where T : IComparable
	{
		SmartHandlerHolder<T> min;
		SmartHandlerHolder<T> max;

		public SmartRangeHolder()
			: base( default(T) )
		{
			min = new SmartHandlerHolder<T>( default( T ) );
			max = new SmartHandlerHolder<T>( default( T ) );
		}

		public void Clear()
		{
			Set( null );
		}

		public void Set( ISmartRange<T> value )
		{
			// Null clears the value, Min and Max holders together; otherwise all three are pointed
			// at the given range.
			if( value == null )
			{
				base.Clear();
				min.Clear();
				max.Clear();
				return;
			}

			SetHandler( value );

			min.SetHandler( value.Min );
			max.SetHandler( value.Max );
		}

		public ISmartHandler<T> Min { get { return min; } }

		public ISmartHandler<T> Max { get { return max; } }
	}

	public class SmartRangeBase<T> : ISmartRangeBase<T>
	{
		/// <summary>
		/// Shared with whichever control gets created, for bounding, equality, arithmetic and
		/// ordering.
		/// </summary>
		IValueMaths<T> maths;

		ValueControlLinear linear;
		ValueControlList list;
		/// <summary>
		/// Fixed facade that the public members return; only its target changes when switching
		/// between linear and list modes.
		/// </summary>
		ValueControlHolder valueControlHolder;

		protected SmartRangeBase( IValueMaths<T> maths )
		{
			this.maths = maths;
			valueControlHolder = new ValueControlHolder();
		}

		protected SmartRangeBase( T min, T max, T initValue, T increment, IValueMaths<T> maths )
			: this( maths )
		{
			SetLinear( min, max, initValue, increment );
		}

		protected SmartRangeBase( IValueMaths<T> maths, params T[] list )
			: this( maths )
		{
			SetList( list );
		}

		protected SmartRangeBase( IValueMaths<T> maths, IArray<T> list )
			: this( maths )
		{
			SetList( list );
		}

		public void SetLinear( T min, T max, T initValue, T increment )
		{
			// Clearing list means a later SetList builds a fresh list control and rebinds the
			// holder rather than reusing the old one.
			list = null;

			if( linear == null )
			{
				linear = new ValueControlLinear( min, max, initValue, increment, maths );
				valueControlHolder.Set( linear );
				return;
			}

			// Same mode again: the existing control is updated in place, so the holder binding
			// stays as it is.
			linear.Set( min, max, initValue, increment );
		}

		public void SetList( params T[] toSet )
		{
			// Mirror of SetLinear: leaving linear mode drops that control, so a later SetLinear
			// creates a new one.
			linear = null;

			if( list == null )
			{
				list = new ValueControlList( maths, toSet );
				valueControlHolder.Set( list );
				return;
			}

			list.SetValues( toSet );
		}

		public void SetList( IArray<T> toSet )
		{
			linear = null;

			if( list == null )
			{
				list = new ValueControlList( maths, toSet );
				valueControlHolder.Set( list );
				return;
			}

			list.SetValues( toSet );
		}

		#region ISmartRange Members

		public ISmartHandler<T> Min { get { return valueControlHolder.Min; } }

		public ISmartHandler<T> Max { get { return valueControlHolder.Max; } }

		public ISetableSmartHandler<T> Value { get { return valueControlHolder.Value; } }

		public T Prev { get { return valueControlHolder.Prev; } }

		public ISmartAction GoForward { get { return valueControlHolder.GoForward; } }

		public ISmartAction GoBack { get { return valueControlHolder.GoBack; } }

		#endregion

		interface IValueControl
		{
			ISmartHandler<T> Min { get; }

			ISmartHandler<T> Max { get; }

			ISetableSmartHandler<T> Value { get; }

			T Prev { get; }

			ISmartAction GoForward { get; }

			ISmartAction GoBack { get; }
		}

		class ValueControlHolder : IValueControl
		{
			/// <summary>
			/// Kept only to answer Prev, which is a plain value and cannot be forwarded through a
			/// holder.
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

				value = new SmartSettableHandlerHolder<T>( default( T ) );

				goForward = new SmartActionHolder( null );
				goBack = new SmartActionHolder( null );
			}

			public void Clear()
			{
				Set( null );
			}

			public void Set( IValueControl toHold )
			{
				valueControl = toHold;

				// With nothing to hold, every holder is cleared, so listeners see the detached
				// state instead of a stale control.
				if( toHold == null )
				{
					min.Clear();
					max.Clear();

					value.Clear();

					goForward.Clear();
					goBack.Clear();

					return;
				}

				min.SetHandler( toHold.Min );
				max.SetHandler( toHold.Max );

				value.SetHandler( toHold.Value );

				goForward.SetAction( toHold.GoForward );
				goBack.SetAction( toHold.GoBack );
			}

			#region IValueControl Members

			public ISmartHandler<T> Min { get { return min; } }

			public ISmartHandler<T> Max { get { return max; } }

			public ISetableSmartHandler<T> Value { get { return value; } }

			public T Prev { get { return valueControl != null ? valueControl.Prev : default(T); } }

			public ISmartAction GoForward { get { return goForward; } }

			public ISmartAction GoBack { get { return goBack; } }

			#endregion
		}

		class ValueControlBase : BaseListener
		{
			/// <summary>
			/// Holds the current value so that it can become Prev on the next change.
			/// </summary>
			T prevBuffer;

			SmartHandlerBounded<T> value;

			protected ValueControlBase( T min, T max, T value, IValueMaths<T> maths )
			{
				this.value = new SmartHandlerBounded<T>( min, max, value, maths );
				this.Prev = value;
				// Both start at the initial value, so Prev equals the value until the first
				// change.
				this.prevBuffer = value;

				AddListen( Value, OnValueUpdated, false );
			}

			protected void Update( T min, T max, T value )
			{
				this.value.Update( min, max, value );
			}

			/// <summary>
			/// Shifts the buffer: going from 2 to 5 sets Prev to 2 and the buffer to 5. This relies
			/// on the listener running after each change of the bounded value.
			/// </summary>
			void OnValueUpdated()
			{
				Prev = prevBuffer;
				prevBuffer = Value.Value;
			}

			#region IValueControl Members

			public ISetableSmartHandler<T> Value { get { return value; } }

			public T Prev { get; private set; }

			#endregion
		}

		class ValueControlLinear : ValueControlBase, IValueControl
		{
			/// <summary>
			/// Separate handlers published as Min and Max; Set keeps them equal to the limits held
			/// inside the bounded value.
			/// </summary>
			SmartHandler<T> min;
			SmartHandler<T> max;
			T increment;
			IValueMaths<T> maths;
			SmartHandler<bool> canGoForward;
			SmartHandler<bool> canGoBack;

			public ValueControlLinear( T min, T max, T initValue,
			                           T increment, IValueMaths<T> maths )
				: base( min, max, initValue, maths )
			{
				this.maths = maths;

				this.min = new SmartHandler<T>( min );
				this.max = new SmartHandler<T>( max );
				this.increment = increment;

				canGoForward = new SmartHandler<bool>( false );
				canGoBack = new SmartHandler<bool>( false );

				GoForward = new SmartAction( OnGoForward, canGoForward );
				GoBack = new SmartAction( OnGoBack, canGoBack );

				AddListen<T>( Value, AssertButtons, true );
			}

			public void Set( T min, T max, T initValue, T increment )
			{
				this.min.Value = min;
				this.max.Value = max;
				this.increment = increment;

				// The limits reach the bounded value before the new initial value does, so that
				// value is clamped against the new range.
				Update( min, max, initValue );
				// Also called directly because a value that stays the same fires nothing, while
				// the limits may have moved.
				AssertButtons( initValue );
			}

			void OnGoForward()
			{
				// An overshoot is clamped by the bounded value: in 0..10 with increment 3, a step
				// from 9 lands on 10, and forward is then disabled.
				Value.Value = maths.Add( Value.Value, increment );
			}

			void OnGoBack()
			{
				Value.Value = maths.Subtract( Value.Value, increment );
			}

			void AssertButtons( T value )
			{
				// Only exact equality with a limit disables a direction, so a value sitting
				// between steps keeps both directions enabled.
				canGoForward.Value = !maths.AreEqual( Max.Value, value );
				canGoBack.Value = !maths.AreEqual( Min.Value, value );
			}

			#region IValueControl Members

			public ISmartHandler<T> Min { get { return min; } }

			public ISmartHandler<T> Max { get { return max; } }

			public ISmartAction GoForward { get; private set; }

			public ISmartAction GoBack { get; private set; }

			#endregion
		}

		class ValueControlList : ValueControlBase, IValueControl
		{
			/// <summary>
			/// Position of the current value in values, or -1 when the value matches no entry.
			/// </summary>
			int index;

			IArray<T> values;

			SmartHandler<T> min;
			SmartHandler<T> max;

			IValueMaths<T> maths;

			SmartHandler<bool> canGoForward;
			SmartHandler<bool> canGoBack;

			public ValueControlList( IValueMaths<T> maths, params T[] values )
				: this( maths, new SimpleArray<T>( values ) )
			{
			}

			/// <summary>
			/// Needs at least one entry, because the base call reads values[0] and the last entry;
			/// the stepping logic relies on ascending order.
			/// </summary>
			public ValueControlList( IValueMaths<T> maths, IArray<T> values )
				: base( values[0], values[values.Count - 1], values[0], maths )
			{
				this.maths = maths;

				min = new SmartHandler<T>();
				max = new SmartHandler<T>();

				canGoForward = new SmartHandler<bool>();
				canGoBack = new SmartHandler<bool>();

				GoForward = new SmartAction( OnGoForward, canGoForward );
				GoBack = new SmartAction( OnGoBack, canGoBack );

				SetValues( values );

				AddListen( Value, AssertValue, false );

				AssertValue();
				SetIndex( 0 );
			}

			void AssertValue()
			{
				// Clamps to the first and last entry before searching; the first equal entry wins,
				// and no match gives -1.
				Value.Value = maths.Bound( Value.Value, values[0], values.Last );

				var toAssert = Value.Value;
				var length = values.Count;

				for( var i = 0; i < length; i++ )
					if( maths.AreEqual( toAssert, values[i] ) )
					{
						SetIndex( i );
						return;
					}

				SetIndex( -1 );
			}

			public void SetValues( params T[] values )
			{
				SetValues( new SimpleArray<T>( values ) );
			}

			public void SetValues( IArray<T> values )
			{
				this.values = values;

				// Min and Max follow the first and last entry; an empty array sets both to
				// default(T).
				if( this.values.Count == 0 )
				{
					min.Value = default( T );
					max.Value = default( T );
				}
				else
				{
					min.Value = values[0];
					max.Value = values.Last;
				}

				AssertValue();
			}

			void SetIndex( int index )
			{
				this.index = index;

				// An off-list value can step either way. For two or more entries these flags
				// stand, because the later branches only match index 0 or above.
				if( index < 0 )
				{
					canGoBack.Value = true;
					canGoForward.Value = true;
				}

				var length = values.Count;

				// Fewer than two entries leave nowhere to step, which overrides any earlier flags.
				if( length < 2 )
				{
					canGoBack.Value = false;
					canGoForward.Value = false;
					return;
				}

				if( index == 0 )
				{
					canGoBack.Value = false;
					canGoForward.Value = true;
					return;
				}

				if( index > 0 )
				{
					canGoBack.Value = true;
					// With values {1, 5, 9}, index 2 enables back and disables forward.
					canGoForward.Value = index != length - 1;
				}
			}

			void OnGoBack()
			{
				if( index == 0 )
					return;

				if( index > 0 )
				{
					// Writing Value also fires AssertValue, which re-indexes; the explicit
					// SetIndex then pins index to the stepped position.
					Value.Value = values[--index];
					SetIndex( index );
					return;
				}

				// Off-list value: steps down to the nearest lower entry. With {1, 5, 9} and value
				// 6, the loop stops at 9 and picks 5.
				var toFind = Value.Value;
				var length = values.Count;

				if( maths.IsLessThan( toFind, values[0] ) )
				{
					Value.Value = values[0];
					SetIndex( 0 );
					return;
				}

				for( var i = 1; i < length; i++ )
					if( maths.IsLessThan( toFind, values[i] ) )
					{
						Value.Value = values[i - 1];
						SetIndex( i - 1 );
						return;
					}
			}

			void OnGoForward()
			{
				var length = values.Count;

				if( index == length - 1 )
					return;

				if( index >= 0 )
				{
					Value.Value = values[++index];
					SetIndex( index );
					return;
				}

				var toFind = Value.Value;

				// Off-list value: steps up to the nearest higher entry. With {1, 5, 9}, value 6
				// exceeds 5 and goes to 9, while value 3 goes to 5.
				if( maths.IsMoreThan( toFind, values[length - 2] ) )
				{
					Value.Value = values[length - 1];
					SetIndex( length - 1 );
					return;
				}

				for( var i = length - 2; i >= 0; i-- )
					if( maths.IsMoreThan( toFind, values[i] ) )
					{
						Value.Value = values[i + 1];
						SetIndex( i + 1 );
						return;
					}
			}

			#region IValueControl Members

			public ISmartHandler<T> Min { get { return min; } }

			public ISmartHandler<T> Max { get { return max; } }

			public ISmartAction GoForward { get; private set; }

			public ISmartAction GoBack { get; private set; }

			#endregion
		}
	}
}
