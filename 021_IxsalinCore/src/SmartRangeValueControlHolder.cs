/*
 * Adapts an int SmartRangeHolder to a double-valued control that steps by one. It re-fires Updated
 * whenever the held range, its Min or its Max fires, or when a new range is attached.
 */
namespace Ixsalin.Core
{
	public class SmartRangeValueControlHolder : BaseSimpleUpdatable, IRangeValueControl
	{
		SmartRangeHolder range;

		public SmartRangeValueControlHolder()
		{
			range = new SmartRangeHolder();

			AddListen( range, FireUpdated, false );

			AddListen( range.Min, FireUpdated, false );
			AddListen( range.Max, FireUpdated, false );
		}

		public void Set( ISmartRange value )
		{
			range.Set( value );
			FireUpdated();
		}

		public bool CanGoForward
		{
			get { return range.Value < range.Max.Value; }
		}

		public bool CanGoBack
		{
			get { return range.Value > range.Min.Value; }
		}

		public void GoForward()
		{
			range.Value += 1;
		}

		public void GoBack()
		{
			range.Value -= 1;
		}

		public double Value
		{
			get { return range.Value; }
			// Rounded through Equation.ClosestInt before it reaches the int range.
			set { range.Value = Equation.ClosestInt( value ); }
		}

		public void SetFrom( object toSet )
		{
		}
	}
}
