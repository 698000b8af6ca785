/*
 * Groups four one-direction pulse toggles (north, south, west and east) that share one guider, one
 * timing helper and one default pulse length. IsPulsing is true while any of them is on. Pulse
 * sends a timed pulse to the toggle for the given direction.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class AutoGuiderPulser : BaseListener, IAutoGuiderPulser
	{
		private SmartHandler<bool> isPulsing;

		public AutoGuiderPulser(ITimingHelper timing, IGuiderControl guider, ISmartHandler<int> pulseMS)
		{
			North = AddChild<AutoGuiderPulseToggle>(new AutoGuiderPulseToggle(timing, guider, GuideDirection.North, pulseMS));
			South = AddChild<AutoGuiderPulseToggle>(new AutoGuiderPulseToggle(timing, guider, GuideDirection.South, pulseMS));
			West = AddChild<AutoGuiderPulseToggle>(new AutoGuiderPulseToggle(timing, guider, GuideDirection.West, pulseMS));
			East = AddChild<AutoGuiderPulseToggle>(new AutoGuiderPulseToggle(timing, guider, GuideDirection.East, pulseMS));

			isPulsing = new SmartHandler<bool>(false);
			
			// A change to any toggle's IsOn recomputes the combined flag.
			AddListen(North.IsOn, AssertIsPulsing, false);
			AddListen(South.IsOn, AssertIsPulsing, false);
			AddListen(West.IsOn, AssertIsPulsing, false);
			AddListen(East.IsOn, AssertIsPulsing, false);
		}
		
		private void AssertIsPulsing()
		{
			// Recomputed from all four toggles, not just the one that changed, so the result is
			// correct whichever one fires.
			isPulsing.Value = (North.IsOn.Value || South.IsOn.Value || West.IsOn.Value || East.IsOn.Value);
		}
		
		public void Pulse(GuideDirection direction, int ms)
		{
			// A direction not listed here is ignored, and each toggle drops the request unless it
			// is idle.
			switch (direction)
			{
				case GuideDirection.North:
					North.Pulse(ms);
					break;
				case GuideDirection.South:
					South.Pulse(ms);
					break;
				case GuideDirection.West:
					West.Pulse(ms);
					break;
				case GuideDirection.East:
					East.Pulse(ms);
					break;
			}
		}
		
		public IAutoGuiderPulseToggle North { get; private set; }
		public IAutoGuiderPulseToggle South { get; private set; }
		public IAutoGuiderPulseToggle West { get; private set; }
		public IAutoGuiderPulseToggle East { get; private set; }

		public ISmartHandler<bool> IsPulsing
		{
			get { return isPulsing; }
		}
	}
}
