/*
 * Holds an int clamped to a min/max pair and remembers the value before the latest change.
 * SmartRangeHolder wraps any ISmartRange and forwards its value, Min and Max through holder
 * objects that can be pointed at another range or cleared.
 */
using System.Reflection;
using Ixsalin.Core;

// DO NOT OBSFUCATE CLASS NAMES USED FOR TYPE REFERENCING WHEN SAVING
// Xml System

namespace Ixsalin.Core
{
	/// <summary>
	/// Holds an int.
	/// </summary>
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	public class SmartHandlerRange : BaseSimpleUpdatable, ISmartRange
	{
		int value;
		int prev;
		int initValue;

		SmartHandler<int> min;
		SmartHandler<int> max;

		public SmartHandlerRange( int min, int max, int value )
		{
			this.min = new SmartHandler<int>( min );
			this.max = new SmartHandler<int>( max );
			// The constructor stores value unclamped; clamping only happens through SetValue.
			this.value = value;
			this.prev = value;
			this.initValue = value;
		}

		public void ClearValue()
		{
			SetValue( initValue );
		}

		public void SetValue( int value )
		{
			if( value < min.Value )
				value = min.Value;

			if( value > max.Value )
				value = max.Value;

			if( this.value == value )
				return;

			// Prev moves only on a real change, so it holds the value from before the latest
			// update.
			prev = this.value;
			this.value = value;

			FireUpdated();
		}

		public void SetMin( int min )
		{
			Set( min, max, value );
		}

		public void SetMax( int max )
		{
			Set( min, max, value );
		}

		public void Set( int min, int max, int value )
		{
			// An inverted pair is repaired by raising max: Set(10, 5, 7) gives min 10 and max 11,
			// and value 7 is clamped up to 10.
			if( min > max )
				max = min + 1;

			this.min.Value = min;
			this.max.Value = max;
			SetValue( value );
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public int Value
		{
			get { return value; }
			set { SetValue( value ); }
		}

		public int Prev
		{
			get { return prev; }
		}

		public ISmartHandler<int> Min
		{
			get { return min; }
		}

		public ISmartHandler<int> Max
		{
			get { return max; }
		}
	}

	public class SmartRangeHolder : SmartSettableHandlerHolder<int>, ISmartRange
	{
		SmartHandlerHolder<int> min;
		SmartHandlerHolder<int> max;

		public SmartRangeHolder()
			: base( 0 )
		{
			min = new SmartHandlerHolder<int>( 0 );
			max = new SmartHandlerHolder<int>( 0 );
		}

		public SmartRangeHolder( ISmartRange value ):this()
		{
			Set( value );
		}

		public void Clear()
		{
			Set( null );
		}

		public void Set( ISmartRange value )
		{
			// Null clears the value, Min and Max holders together; otherwise all three are pointed
			// at the same given range.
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

		public ISmartHandler<int> Min { get { return min; } }

		public ISmartHandler<int> Max { get { return max; } }
	}
}
