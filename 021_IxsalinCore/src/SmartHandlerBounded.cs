/*
 * Keeps a value clamped between two limit handlers, using an IValueMaths for bounding and
 * equality, and fires Updated only when the clamped value actually changes. Both constructors go
 * through Set, which also re-clamps the current value whenever min or max changes.
 */
namespace Ixsalin.Core
{
	internal class SmartHandlerBounded<T> : BaseSimpleUpdatable, ISetableSmartHandler<T>
	{
		T value;
		T initValue;
		ISetableSmartHandler<T> min, max;
		IValueMaths<T> maths;

		public SmartHandlerBounded( T min, T max, T initValue, IValueMaths<T> maths )
		{
			Set( new SmartHandler<T>( min ), new SmartHandler<T>( max ), initValue, maths );
		}

		public SmartHandlerBounded( ISetableSmartHandler<T> min, ISetableSmartHandler<T> max, T initValue, IValueMaths<T> maths )
		{
			Set( min, max, initValue, maths );
		}

		void Set( ISetableSmartHandler<T> min, ISetableSmartHandler<T> max, T initValue, IValueMaths<T> maths )
		{
			this.min = min;
			this.max = max;
			this.initValue = initValue;
			this.value = maths.Bound( initValue, min.Value, max.Value );
			this.maths = maths;

			// Re-bounds the current value against the new limits: value 8 in 0..10 becomes 5 when
			// max is set to 5, and Updated fires.
			AddListen( min, () => { SetValue( value ); }, false );
			AddListen( max, () => { SetValue( value ); }, false );
		}

		void SetValue( T newValue )
		{
			var bounded = maths.Bound( newValue, min.Value, max.Value );

			if( maths.AreEqual( value, bounded ) )
				return;

			value = bounded;

			FireUpdated();
		}

		public void ClearValue()
		{
			SetValue( initValue );
		}

		public void Update( T min, T max, T value )
		{
			this.min.Value = min;
			this.max.Value = max;
			SetValue( value );
		}

		public T Value
		{
			get { return value; }
			set { SetValue( value ); }
		}
	}
}
