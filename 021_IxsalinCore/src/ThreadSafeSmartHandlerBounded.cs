/*
 * Works like SmartHandlerBounded, clamping a value between two limit handlers and firing Updated
 * only on a real change. The value itself is kept in a ThreadSafeSmartHandler built from the given
 * timing helper.
 */
namespace Ixsalin.Core
{
	internal class ThreadSafeSmartHandlerBounded<T> : BaseSimpleUpdatable, ISetableSmartHandler<T>
	{
		T initValue;
		ThreadSafeSmartHandler<T> value;
		ISetableSmartHandler<T> min, max;
		IValueMaths<T> maths;

		public ThreadSafeSmartHandlerBounded( ITimingHelper timing, T min, T max, T initValue, IValueMaths<T> maths )
		{
			// Created before Set runs, because Set writes the clamped initial value into it.
			value = new ThreadSafeSmartHandler<T>( timing );
			Set( new SmartHandler<T>( min ), new SmartHandler<T>( max ), initValue, maths );
		}

		public ThreadSafeSmartHandlerBounded( ITimingHelper timing, ISetableSmartHandler<T> min, ISetableSmartHandler<T> max, T initValue,
		                                      IValueMaths<T> maths )
		{
			value = new ThreadSafeSmartHandler<T>( timing );
			Set( min, max, initValue, maths );
		}

		void Set( ISetableSmartHandler<T> min, ISetableSmartHandler<T> max, T initValue, IValueMaths<T> maths )
		{
			this.min = min;
			this.max = max;
			this.initValue = initValue;
			this.value.Value = maths.Bound( initValue, min.Value, max.Value );
			this.maths = maths;

			// Re-clamps the stored value whenever a limit changes; the lambda reads the field at
			// call time.
			AddListen( min, () => { SetValue( value.Value ); }, false );
			AddListen( max, () => { SetValue( value.Value ); }, false );
		}

		void SetValue( T newValue )
		{
			var bounded = maths.Bound( newValue, min.Value, max.Value );

			if( maths.AreEqual( value.Value, bounded ) )
				return;

			value.Value = bounded;

			FireUpdated();
		}

		public void ClearValue()
		{
			SetValue( initValue );
		}

		public void Update( T min, T max, T value )
		{
			// Each limit write can trigger the re-clamp listener, so Updated may fire before the
			// final value is applied.
			this.min.Value = min;
			this.max.Value = max;
			SetValue( value );
		}

		public T Value
		{
			get { return value.Value; }
			set { SetValue( value ); }
		}
	}
}
