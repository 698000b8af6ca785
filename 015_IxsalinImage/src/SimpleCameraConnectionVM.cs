/*
 * Exposes a camera connection's state as bindable properties for a view, announcing each property
 * again when the matching handler changes.
 */
using Ixsalin.Core;

using Ixsalin.Image;

namespace Ixsalin.Image {
	public class SimpleCameraConnectionVM : VMBaseCore {

		public SimpleCameraConnectionVM(ITimingHelper timingHelper, ISimpleCameraConnection cameraConnection)
			: base(timingHelper) {

			this.cameraConnection = cameraConnection;

			// IsConnected drives two properties, so both names are raised. Each name passed must
			// match a property below.
			this.AddFireChange(cameraConnection.IsConnected, "CameraConnected");
			this.AddFireChange(cameraConnection.IsConnected, "ConnectedText");
			this.AddFireChange(cameraConnection.CameraName, "CameraName");
			this.AddFireChange(cameraConnection.SerialNumber, "CameraSerial");
		}

		public bool CameraConnected {
			get {
				return this.cameraConnection.IsConnected.Value;
			}
		}

		public string ConnectedText {
			get {
				if (!this.cameraConnection.IsConnected.Value) {
					return "Not Connected";
				}
				return "Connected";
			}
		}

		public string CameraName {
			get {
				return this.cameraConnection.CameraName.Value;
			}
		}

		public string CameraSerial {
			get {
				return this.cameraConnection.SerialNumber.Value;
			}
		}

		#region Member Variables...
		private ISimpleCameraConnection cameraConnection;
		#endregion Member Variables...
	}
}
