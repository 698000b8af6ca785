/*
 * Guider control that sends pulse-guide commands through the dll object once SetHandle has
 * supplied a nonzero handle and guiding support. Until then, PulseGuide returns without doing
 * anything. Guide, GuidePort and StopGuiding return without doing anything in every case.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
	public class DORVILIAGuiderControl : IGuiderControl
	{
		private IQSIDLL dll;
		private uint handle;
		private SmartHandler<bool> hasGuiding;
		private DeviceConnection connection;

		public DORVILIAGuiderControl(IQSIDLL dll)
		{
			this.dll = dll;
			handle = 0;
			hasGuiding = new SmartHandler<bool>(false);

			connection = new DeviceConnection(
				() =>
				{
					// The lambdas read the connection field only when they run, which is after the
					// constructor has assigned it.
					connection.SetConnected();
				},
				() =>
				{
					connection.SetDisconnected();
				}
				);
		}

		public void SetHandle(uint handle, bool hasGuider)
		{
			this.handle = handle;
			hasGuiding.Value = hasGuider;
		}

		#region IGuiderControl

		public void Guide(GuideDirection direction)
		{
			if (handle == 0)
				return;
			if (!hasGuiding.Value)
				return;
		}

		public void GuidePort(int nibble)
		{
			if (handle == 0)
				return;
			if (!hasGuiding.Value)
				return;
		}

		public void PulseGuide(GuideDirection direction, int ms)
		{
			if (handle == 0)
				return;
			if (!hasGuiding.Value)
				return;

			// The direction is converted to the dll's enum by its numeric value.
			dll.PulseGuide(handle, (DORVILIA_GuideDirection)direction, ms);
		}

		public void StopGuiding()
		{
			if (handle == 0)
				return;
			if (!hasGuiding.Value)
				return;
		}

		public IDeviceConnection Connection
		{
			get { return connection; }
		}
		
		public ISmartHandler<bool> HasGuiderControl
		{
			get { return hasGuiding; }
		}
		
		#endregion

	}
}
