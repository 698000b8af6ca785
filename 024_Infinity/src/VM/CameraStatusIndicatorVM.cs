/*
 * Shows the camera status and, while the camera is taking or downloading an image, the remaining
 * exposure time as Info text; in other states Info is empty. Info is recomputed when the status or
 * the exposure end time changes, and Status changes are forwarded under the Status name.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace Infinity.VM
{
	public class CameraStatusIndicatorVM : VMBase
	{
		private ICamera2 camera = null;

		public CameraStatusIndicatorVM(ICamera2 camera)
			: base(null)
		{
			this.camera = camera;
			this.info = string.Empty;

			this.AddListen(camera.Status, this.AssertInfo, true);
			this.AddListen(camera.ExposureEndTime, this.OnEstimatedTimeChanged);
			this.AddFireChange(camera.Status, "Status");
		}

		private void OnEstimatedTimeChanged()
		{
			AssertInfo();
		}

		private void AssertInfo()
		{
			var cstat = camera.Status.Value;

			if (cstat == CameraStatus.TakingImage || cstat == CameraStatus.DownloadingImage) {
				UpdateString(ref info, camera.ExposureTimeRemainingString(), "Info");
			} else {
				UpdateString(ref info, string.Empty, "Info");
			}
		}

		public CameraStatus Status
		{
			get { return camera.Status.Value; }
		}

		private string info = null;
		public string Info
		{
			get { return info; }
		}
	}
}
