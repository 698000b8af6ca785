/*
 * Gives a pulse view for the auto guider: toggles to take a full image and to pulse north, south,
 * west or east, plus a settings editor over the auto guider.
 */
using Ixsalin.Image;
using Ixsalin.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Dusk.Core.VM
{
	#region GuidePulseVM
	/// <summary>
	/// vm for the guide pulse view
	/// </summary>
	public class GuidePulseVM : IxsalinWindowVMBase
	{
		#region Ctor
		public GuidePulseVM(IAutoGuider autoGuider)
			: base("Pulse")
		{
			// The toggles are the guider's and pulser's own objects, so pressing one here acts on
			// the auto guider directly.
			this.TakeImage = autoGuider.TakeFullImageStartStop;
			IAutoGuiderPulser pulser = autoGuider.Pulser;
			this.PulseNorth = pulser.North;
			this.PulseSouth = pulser.South;
			this.PulseWest = pulser.West;
			this.PulseEast = pulser.East;
			this.Settings = new SettingsEditor(autoGuider, true);
			// override visibility
			this.Settings.SetVisibilityFunction(() => autoGuider.CalibrationPulseMS, false);
			this.Settings.SetVisibilityFunction(() => autoGuider.MinPixelMove, false);
			this.Settings.SetVisibilityFunction(() => autoGuider.CorrectPercent, false);
			this.Settings.SetVisibilityFunction(() => autoGuider.MeridianFlip, false);
			this.Settings.SetVisibilityFunction(() => autoGuider.MeridianFlipType, false);
		}
		#endregion

		#region Properties
		public ISmartToggle TakeImage { get; private set; }
		public ISmartToggle PulseNorth { get; private set; }

		public ISmartToggle PulseSouth { get; private set; }

		public ISmartToggle PulseWest { get; private set; }

		public ISmartToggle PulseEast { get; private set; }

		public Ixsalin.Core.Control.SettingsEditor Settings { get; private set; }
		#endregion
	}
	#endregion // GuidePulseVM
}
