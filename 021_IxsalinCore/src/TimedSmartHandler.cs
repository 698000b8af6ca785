/*
 * Holds a value together with its previous value and the time of the last real change. Setting a
 * value equal by Tools.AreTheSame changes nothing and fires nothing.
 */
using System;
using System.Reflection;

// DO NOT OBFUSCATE CLASS NAMES USED FOR TYPE REFERENCING WHEN SAVING
// Xml System

namespace Ixsalin.Core
{
	/// <summary>
	/// Holds a value.
	/// </summary>
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	public class TimedSmartHandler<T> : BaseSimpleUpdatable, ITimedSetableSmartHandler<T>
	{
		T t;
		T prev;
		T initValue;
		SmartHandler<DateTime> changeTime;

		public TimedSmartHandler()
			: this( default( T ) )
		{
		}

		public TimedSmartHandler( T t )
		{
			this.t = t;
			prev = t;
			initValue = t;
			// Starts at construction time, so ChangeTime has a value before any change.
			changeTime = new SmartHandler<DateTime>( DateTime.Now );
		}

		void SetValue( T value )
		{
			if( Tools.AreTheSame( t, value ) )
				return;

			// Prev and ChangeTime move only together with a real change.
			prev = t;
			t = value;
			changeTime.Value = DateTime.Now;

			FireUpdated();
		}

		public void ClearValue()
		{
			SetValue( initValue );
		}

		public override string ToString()
		{
			// A null value prints as an empty string.
			return t != null ? t.ToString().RemoveCamelCase() : string.Empty;
		}

		public T Value
		{
			get { return t; }
			set { SetValue( value ); }
		}

		public T Prev
		{
			get { return prev; }
		}

		public ISmartHandler<DateTime> ChangeTime
		{
			get { return changeTime; }
		}
	}
}
