/*
 * Keeps a single camera connection alive by polling the DLL, and exposes its name, serial,
 * connection state, camera and cooling controls as observable values. A repeating OnCycle checks
 * the DLL's device refresh count. When the count changes and the current handle is not connected,
 * ClearCamera resets everything and the first of device indices 0 to 15 that is a camera and
 * passes TrySetCamera is taken. Subclasses hook in through DoOnConnect and DoClearCamera, and
 * TakeQuickImage blocks the calling thread through a full exposure and readout.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public static class ISimpleCameraConnectionExtender {
		/// <summary>
		/// True when the API version and DLL version values are equal.
		/// </summary>
		public static Boolean VersionsMatch(this ISimpleCameraConnection connection) {
			return connection.APIVersion.Value == connection.DLLVersion.Value;
		}
	}

	public class SimpleCameraConnection : StandardApp, ISimpleCameraConnection {
		private int refreshCount;

		private IntPtr cameraHandle;

		private RealCameraHolder camera;
		private CameraControl cameraControl;
		private CoolingControl coolingControl;

		private SmartHandler<bool> isConnected;
		private SmartHandler<string> cameraName;
		private SmartHandler<string> serialNumber;

		private IArtemisDLL artemisDLL;

		protected SimpleCameraConnection(string name, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null)
			: base(name, appType, timing) {

			this.artemisDLL = artemisDLL ?? Ixsalin.Core.ArtemisDLL.Direct;

			this.isConnected = new SmartHandler<bool>(false);
			this.cameraName = new SmartHandler<string>();
			this.serialNumber = new SmartHandler<string>();

			this.camera = new RealCameraHolder(null);
			this.cameraControl = new CameraControl(timing);
			this.coolingControl = new CoolingControl(timing, this.artemisDLL, null);

			// Starting at -1 forces a scan on the first cycle whenever the DLL reports any other
			// count.
			this.refreshCount = -1;
			this.cameraHandle = IntPtr.Zero;
			this.APIVersion = new SmartHandlerHolder<int>(this.artemisDLL.APIVersion);
			this.DLLVersion = new SmartHandlerHolder<int>(this.artemisDLL.DLLVersion);

			this.AddRepeat(this.OnCycle, "SimpleCameraConnection-Cycle");
		}

		private void OnCycle() {
			int newRefreshCount = this.artemisDLL.RefreshDevicesCount();

			// Rescans only when the device count changes; an unchanged count keeps the current
			// state.
			if (this.refreshCount == newRefreshCount) {
				return;
			}

			DebugReporter.WriteMessage("Refreshing Devices");

			this.refreshCount = newRefreshCount;

			//are we connected?
			if (this.cameraHandle != IntPtr.Zero && this.artemisDLL.IsConnected(this.cameraHandle)) {
				return;
			}

			//not connected? do we have a device?
			this.ClearCamera();

			for (int i = 0; i < 16; i++) {
				if (!this.artemisDLL.DevicePresent(i)) {
					continue;
				}

				if (!this.artemisDLL.DeviceIsCamera(i)) {
					continue;
				}

				string desc;
				this.artemisDLL.DeviceName(i, out desc);
				DebugReporter.WriteMessage(string.Format("Found Camera: {0}", desc));
				// The first camera that connects wins. A failure disconnects its handle and moves
				// on to the next index.
				if (this.TrySetCamera(i)) {
					return;
				} else {
					DebugReporter.WriteMessage("Camera Failed!!");
					this.ClearCamera();
				}
			}
		}

		/// <summary>
		/// Each step that fails returns false and leaves cleanup to the caller's ClearCamera. The
		/// camera holder, name and serial are set before DoOnConnect runs, so a subclass can read
		/// them. The camera and cooling controls receive the camera only once DoOnConnect accepts
		/// it, and isConnected is raised last.
		/// </summary>
		private bool TrySetCamera(int i) {
			this.cameraHandle = this.artemisDLL.Connect(i);

			string name;
			if (!this.artemisDLL.CameraName(this.cameraHandle, out name)) {
				return false;
			}

			String serial;
			if (!this.artemisDLL.CameraSerialString(this.cameraHandle, out serial)) {
				return false;
			}

			Camera camera = new Camera(Timing, artemisDLL, i);
			this.camera.SetCamera(camera);

			this.cameraName.Value = name;
			this.serialNumber.Value = serial;

			if (!this.DoOnConnect(this.cameraHandle)) {
				return false;
			}

			this.cameraControl.SetCamera(camera);
			this.coolingControl.SetHandle(this.cameraHandle);

			this.isConnected.Value = true;

			return true;
		}

		/// <summary>
		/// Resets every exposed value to the disconnected state, then calls DoClearCamera so
		/// subclasses clear their own state after the base state.
		/// </summary>
		private void ClearCamera() {
			this.artemisDLL.Disconnect(this.cameraHandle);
			this.cameraHandle = IntPtr.Zero;
			this.isConnected.Value = false;
			this.cameraName.Value = "Not Connected";
			this.serialNumber.Value = string.Empty;
			this.camera.SetCamera(Ixsalin.Image.Camera.EmptyReal);
			this.cameraControl.SetCamera(Ixsalin.Image.Camera.EmptyReal);
			this.coolingControl.SetHandle(IntPtr.Zero);
			this.DoClearCamera();
		}

		/// <summary>
		/// Updates the name and serial only where the DLL read succeeds, keeping the old values
		/// otherwise.
		/// </summary>
		protected void ReloadCameraDetails() {
			string name;
			if (this.artemisDLL.CameraName(this.CameraHandle, out name)) {
				this.cameraName.Value = name;
			}

			String serial;
			if (this.artemisDLL.CameraSerialString(this.CameraHandle, out serial)) {
				this.serialNumber.Value = serial;
			}
		}

		/// <summary>
		/// Waits for the camera to go idle, starts the exposure, sleeps for its length, then polls
		/// every millisecond until the image is ready. Returns null if the exposure cannot start,
		/// fails, or yields no buffer.
		/// </summary>
		public IImage TakeQuickImage(TimeSpan exposureTime) {
			while (this.artemisDLL.CameraState(this.cameraHandle) != ArtemisCameraState.Idle) {
				Thread.Sleep(1);
			}

			if (!this.artemisDLL.StartExposure(this.cameraHandle, exposureTime)) {
				return null;
			}

			//always sit for atleast the time of the exposure.
			Thread.Sleep(exposureTime);

			//wait to finish
			while (!this.artemisDLL.ImageReady(this.cameraHandle)) {
				//if we fail, return null
				if (this.artemisDLL.ImageFailed(this.cameraHandle)) {
					return null;
				}
				Thread.Sleep(1);
			}

			int xStart;
			int yStart;
			int width;
			int height;
			int binXIndex;
			int binYIndex;
			this.artemisDLL.GetImageData(this.cameraHandle, out xStart, out yStart, out width, out height, out binXIndex, out binYIndex);

			IntPtr imgPtr = this.artemisDLL.ImageBuffer(this.cameraHandle);

			if (Environment.Is64BitProcess) {
				if (imgPtr.ToInt64() == 0L) {
					return null;
				}
			} else {
				if (imgPtr.ToInt32() == 0) {
					return null;
				}
			}

			// Reads width*height 16-bit pixels from the DLL buffer; for example, a 1000 by 800
			// frame gives 800000 values.
			ushort[] pixels = PixelListHelper.MakeUShortCopy(imgPtr, width * height);

			// The timestamp is taken after readout, not at the start of the exposure.
			MonoImage retImage = new MonoImage(new ImageDetails(xStart, yStart, width, height, binXIndex, binYIndex, .1, .1, exposureTime, DateTime.Now, 0, 0), new PixelList(pixels, width, height));

			return retImage;
		}

		protected virtual bool DoOnConnect(IntPtr handle) {
			return true;
		}

		protected virtual void DoClearCamera() { }

		#region ISimpleCameraConnection Members...

		public ISmartHandler<int> APIVersion { get; private set; }
		public ISmartHandler<int> DLLVersion { get; private set; }

		public IRealCamera Camera {
			get {
				return camera;
			}
		}

		public ICameraControl CameraControl {
			get {
				return cameraControl;
			}
		}

		protected IntPtr CameraHandle {
			get {
				return this.cameraHandle;
			}
		}

		public ISmartHandler<bool> IsConnected {
			get {
				return this.isConnected;
			}
		}

		public ISmartHandler<string> CameraName {
			get {
				return this.cameraName;
			}
		}

		public ISmartHandler<string> SerialNumber {
			get {
				return this.serialNumber;
			}
		}

		public ICoolingControl CoolingControl {
			get {
				return coolingControl;
			}
		}
		#endregion ISimpleCameraConnection Members...
	}
}
