/*
 * Builds applications that own a single active camera slot and keep it pointed at a real, DORVILIA
 * or demo camera. SimpleCameraApp listens to a Camera2Manager and, optionally, a DORVILIA device
 * manager. When no camera is connected, the handlers put the first device found into the holder,
 * and SetCamera, SetToDemoCam and RevertFromDemoCam switch it by hand. activeCameraDetails is
 * updated with each switch so listeners see the current choice, and availableCameras wraps the
 * manager's list for selection.
 */
using System;
using System.IO;
using System.Linq;

using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image {

	/// <summary>
	/// Sets up a camera holder and a manager registered as a child app, with no selection or demo
	/// support.
	/// </summary>
	public class SimpleCameraAppTemp : StandardApp {

		private Camera2Holder camera;
		private Camera2Manager cameraManager;

		public SimpleCameraAppTemp(string appName, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null)
			: this(appName, appType, timing, CameraFilters.AcceptAll, artemisDLL) {
		}

		public SimpleCameraAppTemp(string appName, IxsalinApplicationType appType, ITimingHelper timing, ICameraFilter cameraFilter, IArtemisDLL artemisDLL = null)
			: base(appName, appType, timing) {
			if (artemisDLL == null) {
				artemisDLL = Ixsalin.Core.ArtemisDLL.Direct;
			}

			this.camera = new Camera2Holder(null);
			this.cameraManager = this.AddChild(new Camera2Manager(timing, Path.Combine(this.SettingsDir, "Cameras"), cameraFilter, artemisDLL, null));
		}
	}

	#region SimpleCameraApp...

	//like the cameraApp, but hardwired..
	public class SimpleCameraApp : StandardApp, ISimpleCameraApp {

		private Camera2Holder camera;
		private Camera2Manager cameraManager;
		private DORVILIADeviceManagerCamera dorviliaCameraManager;

		//demo
		private Boolean isDemoCam;
		private DemoCam2 demoCam;

		private string preDemoName;
		private string preDemoSerial;

		private SmartHandler<ICameraDetails2> activeCameraDetails;
		private SimpleArrayHolder<ICameraDetails2, ICamera2> availableCameras;

		public SimpleCameraApp(string appName, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null, IQSIDLL dorviliaDLL = null)
			: this(appName, appType, timing, CameraFilters.AcceptAll, artemisDLL, dorviliaDLL, false, null, default(Company)) {
		}

		public SimpleCameraApp(string appName, IxsalinApplicationType appType, ITimingHelper timing, ICameraFilter cameraFilter, IArtemisDLL artemisDLL = null, IQSIDLL dorviliaDLL = null, bool useDORVILIA = false, IFastModeStreamWriter fmsw = null, Company company = default(Company))
			: base(appName, appType, timing, company) {
			if (artemisDLL == null) {
				artemisDLL = Ixsalin.Core.ArtemisDLL.Direct;
			}

			if (dorviliaDLL == null) {
				dorviliaDLL = QSIDLL.Direct;
			}

			// Probes the DORVILIA library by creating and releasing a handle. Only a missing DLL
			// marks it unavailable; any other exception propagates out of the constructor.
			bool dorviliaAvailable = false;
			if (useDORVILIA) {
				try {
					uint handle = dorviliaDLL.CreateHandle();
					dorviliaDLL.ReleaseHandle(handle);
					dorviliaAvailable = true;
					this.AddChild(dorviliaDLL);
				} catch (DllNotFoundException) {
					dorviliaAvailable = false;
				}
			}

			this.AddChild(artemisDLL);
			this.IsConnectedToService = artemisDLL.IsConnectedToService;

			Performance.App.AddSections<IxsalinImagePerformanceSections>();

			this.camera = new Camera2Holder(null);
			this.cameraManager = this.AddChild(new Camera2Manager(timing, Path.Combine(this.SettingsDir, "Cameras"), cameraFilter, artemisDLL, fmsw));

			this.isDemoCam = false;
			this.demoCam = new DemoCam2(timing, this.MemoryMappedFileFactory);
			this.preDemoName = string.Empty;
			this.preDemoSerial = string.Empty;

			this.activeCameraDetails = new SmartHandler<ICameraDetails2>();
			this.availableCameras = new SimpleArrayHolder<ICameraDetails2, ICamera2>(this.cameraManager);

			this.APIVersion = new SmartHandlerHolder<int>(artemisDLL.APIVersion);
			this.DLLVersion = new SmartHandlerHolder<int>(artemisDLL.DLLVersion);

			this.AddListen(this.cameraManager, this.OnCameraManagerUpdated, true);

			// The DORVILIA manager is created only when the probe succeeded, and it shares the
			// Cameras settings folder with the main manager.
			if (dorviliaAvailable & useDORVILIA) {
				this.dorviliaCameraManager = this.AddChild(new DORVILIADeviceManagerCamera(timing, Path.Combine(this.SettingsDir, "Cameras"), dorviliaDLL, fmsw));
				this.AddListen(this.dorviliaCameraManager, this.OnDORVILIACameraManagerUpdated, true);
			}
		}

		public ISmartHandler<bool> IsConnectedToService { get; private set; }

		public ISmartHandler<int> APIVersion { get; private set; }
		public ISmartHandler<int> DLLVersion { get; private set; }

		/// <summary>
		/// Does nothing when the requested camera is already active or is not in the available
		/// list. Otherwise the current exposure is stopped before the holder switches cameras.
		/// </summary>
		public void SetCamera(ICameraDetails2 details) {
			if (this.camera.IsTheSameAs(details)) {
				return;
			}

			foreach (ICamera2 iC in this.availableCameras) {
				if (iC.IsTheSameAs(details)) {
					this.camera.StopExposure();
					this.camera.Set(iC);
					this.activeCameraDetails.SetValue(iC);
					break;
				}
			}
		}

		/// <summary>
		/// Automatic selection happens only while the held camera is disconnected. An empty list
		/// clears the slot unless a DORVILIA camera holds it, because that camera is handled by the
		/// other listener; otherwise the first listed camera is taken.
		/// </summary>
		private void OnCameraManagerUpdated() {
			if (this.camera.Connection.IsConnected()) {
				return;
			}

			if (this.cameraManager.Count == 0) {
				if (this.camera.Manufacturer.Value != "DORVILIA") {
					this.camera.Clear();
					this.activeCameraDetails.ClearValue();
				}
			} else {
				this.camera.Set(this.cameraManager[0]);
				this.activeCameraDetails.SetValue(this.camera);
			}
		}

		/// <summary>
		/// Mirrors the handler above for DORVILIA. No devices, or a selected device with an empty
		/// serial, counts as none, and only a DORVILIA camera is cleared. When a device is
		/// available, its connection is switched on before the holder takes it.
		/// </summary>
		private void OnDORVILIACameraManagerUpdated() {
			if (this.camera.Connection.IsConnected()) {
				return;
			}

			if (this.dorviliaCameraManager.Count == 0 || string.IsNullOrEmpty(this.dorviliaCameraManager.SelectedDevice.Value.Serial)) {
				if (this.camera.Manufacturer.Value == "DORVILIA") {
					this.camera.Clear();
					this.activeCameraDetails.ClearValue();
				}
			} else {
				this.dorviliaCameraManager.ConnectDisconnectToggle.DoOn();
				this.camera.Set(this.dorviliaCameraManager.Camera);
				this.activeCameraDetails.SetValue(this.camera);
			}
		}

		/// <summary>
		/// Saves the name and serial of the current camera so RevertFromDemoCam can find it again.
		/// A second call while already on the demo camera does nothing.
		/// </summary>
		public void SetToDemoCam() {
			if (this.isDemoCam) {
				return;
			}

			this.camera.StopExposure();
			this.preDemoName = this.camera.Name.Value;
			this.preDemoSerial = this.camera.SerialNumber.Value;
			this.demoCam.IsOn.Value = true;
			this.camera.Set(this.demoCam);
			this.activeCameraDetails.SetValue(this.demoCam);
			this.isDemoCam = true;
		}

		//revert from either a Camera Selection or the Sim Button
		public void RevertFromDemoCam() {
			if (!this.isDemoCam) {
				return;
			}

			this.demoCam.IsOn.Value = false;

			// Restores the camera that matches both the saved name and serial, else the first
			// listed camera, else an empty slot. Only cameraManager is searched here, not the
			// DORVILIA manager.
			ICamera2 iC = this.cameraManager.FirstOrDefault(c => c.Name.Value == this.preDemoName && c.SerialNumber.Value == this.preDemoSerial);
			if (iC != null) {
				this.camera.Set(iC);
				this.activeCameraDetails.SetValue(iC);
			} else if (this.cameraManager.Count > 0) {
				this.camera.Set(this.cameraManager[0]);
				this.activeCameraDetails.SetValue(this.camera);
			} else {
				this.camera.Clear();
				this.activeCameraDetails.ClearValue();
			}

			this.isDemoCam = false;
		}

		/// <summary>
		/// The trigger goes to both the demo camera and the holder, so it is in place whichever one
		/// is active later.
		/// </summary>
		protected void SetImageTrigger(IImageTrigger trigger) {
			this.demoCam.SetImageTrigger(trigger);
			this.camera.SetImageTrigger(trigger);
		}

		protected void SetTestBench(ITestBench testBench) {
			this.cameraManager.SetTestBench(testBench);
		}

		/// <summary>
		/// Resizing the demo camera also switches the slot to it.
		/// </summary>
		protected void SetDemoCamDimensions(int width, int height) {
			this.demoCam.SetDimensions(width, height);
			this.SetToDemoCam();
		}

		public IDemoCam2 DemoCam {
			get {
				return this.demoCam;
			}
		}

		public ICamera2 ActiveCamera {
			get {
				return this.camera;
			}
		}

		public IArray<ICameraDetails2> AvailableCameras {
			get {
				return this.availableCameras;
			}
		}

		public ISmartHandler<ICameraDetails2> ActiveCameraDetails {
			get {
				return this.activeCameraDetails;
			}
		}

		public IArray<ICamera2> RawCameras {
			get {
				return this.availableCameras.Raw;
			}
		}
	}
	#endregion SimpleCameraApp...
}
