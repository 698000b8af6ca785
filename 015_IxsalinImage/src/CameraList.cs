/*
 * Keeps the list of selectable cameras and hands out shared, reference-counted camera instances.
 * The constructor registers Cycle as a repeating timed task. Each Cycle asks the device library
 * for a device count and rebuilds the list with RefreshList only when that count differs from the
 * last one seen; the rebuild fires AvailableCamerasChanged only if the sequence of serials
 * changed. CreateCamera and CreateRealCamera first look a serial up among open cameras and reuse
 * one if found, otherwise they look in the available list. RemoveCamera releases one reference,
 * and DoShutdown shuts down every open camera.
 */
namespace Ixsalin.Image
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixsalin.Core;

	public static class ICameraListExtender
	{
		/// <summary>
		/// Returns the first listed camera of the given type, or the list's None entry instead of
		/// null when nothing matches.
		/// </summary>
		public static IAvailableCamera FirstOfTypeOrEmpty(this ICameraList list, CameraType type)
		{
			var result = list.AvailableCameras.FirstOrDefault(a => a.Type == type);
			if (null != result)
			{
				return result;
			}

			return list.None;
		}

		public static IControllableCamera CreateFirstOfType(this ICameraList list, CameraType type)
		{
			var result = list.AvailableCameras.FirstOrDefault(a => a.Type == type);
			return list.CreateFirstOfType(result.Type);
		}
	}

	public class CameraList : BaseTimeListener, ICameraListManager
	{
		/// <summary>
		/// Pairs a created camera with the number of callers holding it: the camera is connected
		/// with a count of one on creation and shut down once the count drops to zero.
		/// </summary>
		private class CameraCounter
		{
			private int count;
			private IManageableCamera camera;

			public CameraCounter(IManageableCamera camera)
			{
				this.camera = camera;
				camera.Connect();
				this.count = 1;
			}

			public void Shutdown()
			{
				this.camera.Disconnect();
				this.camera.Shutdown();
			}

			public void Reconnect()
			{
				this.camera.Reconnect();
			}

			/// <summary>
			/// Connects again only when the count rises from zero to one; any other increment only
			/// counts.
			/// </summary>
			public void AddReference()
			{
				if (++this.count == 1)
				{
					this.camera.Connect();
				}
			}

			/// <summary>
			/// Returns true only for the last reference, after disconnecting and shutting down the
			/// camera, so the caller must then discard this counter. Example: a count of 2 goes to
			/// 1 and returns false; 1 goes to 0, shuts down and returns true.
			/// </summary>
			public bool RemoveReference()
			{
				if (--this.count > 0)
				{
					return false;
				}

				this.Shutdown();
				return true;
			}

			public IManageableCamera Camera { get { return this.camera; } }
		}

		private IArtemisDLL artemisDLL;
		private bool infinityOnly;
		private bool allow4Series;

		/// <summary>
		/// Last device count the library reported; it starts at 0, and Cycle compares against it so
		/// the list is rebuilt only when devices come or go.
		/// </summary>
		private int artemisDeviceCount;
		private EmptyCamera emptyCam;
		private DemoCam demoCam;
		private SimpleArray<IAvailableCamera> availableCameras;
		/// <summary>
		/// Open cameras keyed by serial number; an entry stays here only while at least one caller
		/// holds that camera.
		/// </summary>
		private Dictionary<string, CameraCounter> counters;

		public CameraList(ITimingHelper timing, bool infinityOnly, IArtemisDLL artemisDLL = null)
			: base(timing)
		{
			// A null argument selects the shared Direct library instance.
			this.artemisDLL = null == artemisDLL ? ArtemisDLL.Direct : artemisDLL;
			this.infinityOnly = infinityOnly;
			if (infinityOnly)
			{
				this.allow4Series = false;
			}

			this.emptyCam = new EmptyCamera();
			this.demoCam = new DemoCam(timing);
			this.availableCameras = new SimpleArray<IAvailableCamera>();
			this.counters = new Dictionary<string, CameraCounter>();

			// The repeating Cycle keeps the list in step with connected devices, and the immediate
			// RefreshList fills the list before the first cycle runs.
			this.AddRepeat(this.Cycle, "CameraList");

			this.RefreshList();
		}

		protected override void DoShutdown()
		{
			foreach (var cam in this.counters.Values)
			{
				cam.Shutdown();
			}
			this.counters.Clear();
		}

		private void Cycle()
		{
			var count = this.artemisDLL.RefreshDevicesCount();
			if (this.artemisDeviceCount != count)
			{
				this.artemisDeviceCount = count;
				this.RefreshList();
			}
		}

		/// <summary>
		/// Builds the list with the empty camera first, then allowed real cameras in device-number
		/// order, then the demo camera last. Probing stops at the first number that is absent or
		/// whose name or serial can't be read; non-camera devices and disallowed names are skipped.
		/// Example: device 0 is a camera, 1 is not, 2 is a camera, 3 is absent, giving [empty,
		/// camera 0, camera 2, demo].
		/// </summary>
		public void RefreshList()
		{
			var list = new SimpleArray<IAvailableCamera>();
			list.Add(this.emptyCam);
			bool any = false;
			var deviceNum = -1;
			while (!any)
			{
				deviceNum++;

				// Test if that device number is present
				if (!this.artemisDLL.DevicePresent(deviceNum))
				{
					any = true;
					break;
				}

				// Not the number of series to use, test to see if it's a camera instead
				if (!this.artemisDLL.DeviceIsCamera(deviceNum))
				{
					continue;
				}

				// Get the name of the device
				string camName;
				if (!this.artemisDLL.DeviceName(deviceNum, out camName))
				{
					any = true;
					break;
				}

				if (!this.CameraIsAllowed(camName))
				{
					continue;
				}

				string camSerial;
				if (!this.artemisDLL.DeviceSerial(deviceNum, out camSerial))
				{
					any = true;
					break;
				}

				list.Add(new AvailableCamera(camSerial, camName, CameraType.Real, deviceNum));
			}

			list.Add(this.demoCam);

			// Same length with the same serials in the same order counts as unchanged, so no event
			// fires; only serials are compared, so a renamed device with an unchanged serial does
			// not refresh.
			if (this.availableCameras.Count == list.Count)
			{
				var allEqual = true;
				var count = this.availableCameras.Count;
				for (var i = 0; i < count; ++i)
				{
					if (this.availableCameras[i].SerialNumber != list[i].SerialNumber)
					{
						allEqual = false;
						break;
					}
				}

				// All equal!
				if (allEqual)
				{
					return;
				}
			}

			// Refills the existing array instead of replacing it, so anyone holding
			// AvailableCameras sees the new contents.
			this.availableCameras.Clear();
			this.availableCameras.AddRange(list);
			this.FireAvailableCamerasChanged();
		}

		/// <summary>
		/// With infinityOnly off, every name passes. With it on, a name passes only if it contains
		/// one of the listed substrings; the first group is checked only when allow4Series is set.
		/// The matching is case-sensitive, via string.Contains.
		/// </summary>
		private bool CameraIsAllowed(string name)
		{
			if (!this.infinityOnly)
			{
				return true;
			}

			if (this.allow4Series)
			{
				if (name.Contains("414ex"))
				{
					return true;
				}

				// Core series:
				if (name.Contains("428ex"))
				{
					return true;
				}
				if (name.Contains("460ex"))
				{
					return true;
				}
				if (name.Contains("4120ex"))
				{
					return true;
				}
			}

			// Infinity series:
			if (name.Contains("Infinity"))
			{
				return true;
			}

			// The Horizon (the gen 2 Infinity)
			if (name.Contains("Ixsalin Horizon"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// An open serial returns the same instance with its count raised, so each call needs a
		/// matching RemoveCamera. An unknown serial returns Camera.Empty and is not counted.
		/// </summary>
		public IControllableCamera CreateCamera(string serialNumber)
		{
			CameraCounter counter;
			if (this.counters.TryGetValue(serialNumber, out counter))
			{
				counter.AddReference();
				return counter.Camera;
			}
			var cam = this.availableCameras.FirstOrDefault(c => c.SerialNumber == serialNumber);
			if (null == cam)
			{
				return Camera.Empty;
			}
			var result = this.CreateCamera(cam.Type, cam.DeviceNumber);
			this.counters.Add(cam.SerialNumber, new CameraCounter(result));
			return result;
		}

		public IRealCamera CreateRealCamera(string serialNumber)
		{
			CameraCounter counter;
			if (this.counters.TryGetValue(serialNumber, out counter))
			{
				counter.AddReference();
				// If the open camera doesn't implement IRealCamera, the as cast yields null.
				return counter.Camera as IRealCamera;
			}
			// Only Real entries qualify, so a demo serial returns the empty real camera here.
			var cam = this.availableCameras.FirstOrDefault(c => c.SerialNumber == serialNumber && c.Type == CameraType.Real);
			if (null == cam)
			{
				return Camera.EmptyReal;
			}
			// Don't use CreateCamera as Demo cam isn't a real camera!
			var result = new Camera(this.Timing, this.artemisDLL, cam.DeviceNumber);
			this.counters.Add(cam.SerialNumber, new CameraCounter(result));
			return result;
		}

		/// <summary>
		/// Demo returns the one shared demoCam rather than a new instance; any type not listed
		/// throws.
		/// </summary>
		private IManageableCamera CreateCamera(CameraType type, int deviceNumber)
		{
			switch (type)
			{
				case CameraType.Real:
					return new Camera(this.Timing, this.artemisDLL, deviceNumber);

				case CameraType.Demo:
					return this.demoCam;

				case CameraType.None:
					return Camera.Empty;

				default:
					throw new System.NotImplementedException("This type of camera hasn't been implemented yet!");
			}
		}

		/// <summary>
		/// Returns false for a null or unopened serial. Returns true whenever a reference was
		/// released, whether or not the camera was then shut down and removed.
		/// </summary>
		public bool RemoveCamera(string serialNumber)
		{
			if (null == serialNumber)
			{
				return false;
			}

			CameraCounter counter;
			if (!this.counters.TryGetValue(serialNumber, out counter))
			{
				return false;
			}

			if (!counter.RemoveReference())
			{
				return true;
			}

			this.counters.Remove(serialNumber);
			return true;
		}

		/// <summary>
		/// Serials that are not currently open are ignored.
		/// </summary>
		public void SetColourMode(string serialNumber, CameraColourMode mode)
		{
			CameraCounter counter;
			if (!this.counters.TryGetValue(serialNumber, out counter))
			{
				return;
			}

			counter.Camera.SetColourMode(mode);
		}

		#region AvailableCamerasChanged Event

		public event SimpleHandler AvailableCamerasChanged;

		private void FireAvailableCamerasChanged()
		{
			Tools.FireHandler(this.AvailableCamerasChanged);
		}

		#endregion

		#region Implementaion of interface

		/// <summary>
		/// Always the same empty-camera entry that heads every rebuilt list.
		/// </summary>
		public IAvailableCamera None { get { return this.emptyCam; } }

		public IDemoCamEditor DemoCam { get { return this.demoCam; } }
		IAvailableCamera ICameraList.DemoCam { get { return this.demoCam; } }

		public IArray<IAvailableCamera> AvailableCameras { get { return this.availableCameras; } }

		#endregion
	}
}
