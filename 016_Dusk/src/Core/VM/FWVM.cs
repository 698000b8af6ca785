/*
 * Exposes a filter wheel's target as a 1-based range control and sends the chosen value to the
 * wheel as a 0-based index. When the wheel's position count changes, it waits for any move to
 * finish and then resets the range.
 */
using System;
using Ixsalin.Image;
using Ixsalin.Core;
using Dusk.Core.Model;
using Ixsalin.Core.VM;
using System.Threading.Tasks;
using Ixsalin.Core.Control;

namespace Dusk.Core.VM
{
	#region FWVM
	// vm for a filter wheel, holds the target position
	public class FWVM : IxsalinWindowVMBase
	{
		public FWVM(IFilterWheel filterWheel, IDeviceManagerFilterWheel devMan)
			:  base(string.Empty)
		{
			this.fw = filterWheel;
			this.devMan = devMan;
			// The range runs from 1 to the wheel's position count. Picking 3 sets the wheel target
			// to 2.
			this.Target = new RangeValueControlLinearMinMax(1, filterWheel.NmrPosition.Value, 1, 1);

			// this is easy
			this.AddListen(this.Target, () => filterWheel.Target.Value = (int)this.Target.Value - 1);
			// the filter wheel generates an event
            this.AddListen(filterWheel.NmrPosition, this.Update);
		}

		/// <summary>
		/// Runs from the NmrPosition listener. It yields once, then polls every millisecond until
		/// the wheel is no longer Moving.
		/// </summary>
		public async void Update()
		{
			await Task.Delay(1);
			while (this.fw.State.Value == FilterWheelState.Moving)
			{
				await Task.Delay(1);
			}
			if (this.fw.NmrPosition.Value == 99)
			{
				// unset filter wheel
				return;
			}
			if (this.fw.NmrPosition.Value != 99 && this.fw.NmrPosition.Value != 0)
			{
				// Range 1 to the position count, with the current value set to the wheel's 0-based
				// position plus one. Position 0 shows as 1.
				this.Target.SetMinMax(1, this.fw.NmrPosition.Value, (this.fw.Position.Value + 1));
			}
			else
			{
				// Reached when the count is 0. The range is set with -1 and the extra true flag.
				this.Target.SetMinMax(1, this.fw.NmrPosition.Value, -1, true);
			}
		}

		public void SetSetup(SetupTabVM setup)
		{
			this.setup = setup;
		}

		#region Target
		public RangeValueControlLinearMinMax Target { get; set;}
		#endregion

		#region Variables
		private IFilterWheel fw = null;
		private IDeviceManagerFilterWheel devMan = null;
		private SetupTabVM setup = null;
		#endregion
	}
	#endregion // FWVM
}
