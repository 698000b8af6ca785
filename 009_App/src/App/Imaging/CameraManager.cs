/*
 * Tracks which cameras are available. A HardwareWatcher calls RefreshCameras when hardware
 * changes. A placeholder and a demo camera are built on this manager's own CameraProvider, and
 * connected devices are kept in CameraEntry records keyed by string. The demo camera is exposed
 * both as Source and through ICameraList.Second.
 */
using System;
using System.Collections.Generic;

namespace App.Imaging;
public partial class CameraManager : ICameraManager, ICameraList
{
	/// <summary>
	/// Watches for changes to availability
	/// </summary>
	private HardwareWatcher watcher;
	private PlaceholderCamera placeholder;
	private DemoCamera demoCamera;
	private CameraProvider provider;
	private IExposureCapture capture;
	private ExtendedList<Ixsalin.Core.IAvailableCamera> cameras;
	private Dictionary<string, CameraManager.CameraEntry> entries;
	public CameraManager ()
	{
		// The callback is registered before the collections below are created.
		watcher = new  HardwareWatcher (new  Action (RefreshCameras));
		provider = new  CameraProvider ();
		placeholder = new  PlaceholderCamera (provider);
		demoCamera = new  DemoCamera (provider);
		// The demo camera gets a fixed serial number read from the encoded resources.
		demoCamera.SetSerialNumber (EncodedResources.GetString (2917));
		cameras = new  ExtendedList<Ixsalin.Core.IAvailableCamera> ();
		entries = new  Dictionary<string, CameraManager.CameraEntry> ();
		// Called last, so the first refresh finds the provider, the placeholder, the demo camera
		// and both collections already built.
		RefreshCameras ();
		return;
	}

	public event EventHandler Changed;

	public Ixsalin.Core.IAvailableCamera Placeholder
	{
		get {
			return placeholder;
		}
	}

	public ICameraSettings2 Source
	{
		get {
			return demoCamera;
		}
	}

	Ixsalin.Core.IAvailableCamera ICameraList.Second
	{
		get {
			return demoCamera;
		}
	}

	public IItemList<Ixsalin.Core.IAvailableCamera> Cameras2
	{
		get {
			return cameras;
		}
	}

	public IFilterPipeline Provider
	{
		get {
			return provider;
		}
	}

	/// <summary>
	/// Specific an available camera. Stores the device and refcount.
	/// </summary>
	private class CameraEntry
	{
		private int refCount;
		private ICameraControls camera;
		/// <summary>
		/// Creating an entry connects the camera and starts the reference count at 1.
		/// </summary>
		public CameraEntry (ICameraControls camera)
		{
			this.camera = camera;
			bool connected = camera.Connect ();
			refCount = 1;
			return;
		}

		public ICameraControls Camera
		{
			get {
				return camera;
			}
		}

	}


}
