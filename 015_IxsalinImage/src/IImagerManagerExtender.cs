/*
 * Returns true only when the camera manager's and the filter wheel manager's selected devices are
 * both present.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IImagerManagerExtender
	{
		public static bool ReadyToConnect(this IImagerManager manager)
		{
			if (!manager.CameraManager.SelectedDevice.Value.IsPresent)
			{
				return false;
			}

			if (!manager.FilterWheelManager.DeviceManager.SelectedDevice.Value.IsPresent)
			{
				return false;
			}

			return true;
		}
	}
}
