/*
 * Links the camera manager, the selector and the controller into camera settings. The available
 * cameras are mirrored into a SelectableList, whose selection follows the controller's current
 * camera. When the user picks an entry, the choice becomes a TrySelect call. The class also
 * remembers a camera while switching to the demo camera and back. It subscribes to events in the
 * constructor, and Shutdown removes those subscriptions.
 */
using System;
using System.Linq;

namespace Ixsalin.Core;
public class CameraSettings : SettingsBase<ICameraSettingsDetails>, ICameraSettings, ICameraSettingsDetails, ISettings
{
	private App.Imaging.ICameraManager cameraList;
	private App.Imaging.ICameraSelector controlList;
	private App.Imaging.ICameraController control;
	private App.Imaging.SelectableList<IAvailableCamera> cameras;
	private IAvailableCamera demoCam;
	private bool isDemoCam;
	private string previousCamera;
	private App.Imaging.ICamera? statusCamera;
	public CameraSettings (App.Imaging.ICameraManager cameraList, App.Imaging.ICameraSelector controlList, App.Imaging.ICameraController control)
	{
		this.cameraList = cameraList;
		this.controlList = controlList;
		this.control = control;
		isDemoCam = false;
		cameras = new  App.Imaging.SelectableList<IAvailableCamera> ();
		// ListChanged fires on every selection change. Selections made by AssertCamera therefore
		// also reach OnSelectedChanged and call TrySelect with the camera that is already current.
		cameras.ListChanged += new  EventHandler (OnSelectedChanged);
		// demoCam is the available camera whose serial matches an encoded resource string, or null
		// if there is none.
		demoCam = cameraList.Cameras.FirstOrDefault (new  Func<IAvailableCamera, bool> ((IAvailableCamera c) => c.SerialNumber == App.Imaging.EncodedResources.GetString (3020)));
		cameraList.CamerasChanged += new  EventHandler (OnAvailableCamerasChanged);
		control.CurrentCameraChanged += new  EventHandler (OnCameraChanged);
		statusCamera = control.CurrentCamera;
		if (statusCamera != null) {
			statusCamera.StatusChanged += new  EventHandler (OnCameraStatusChanged);
		}
		// The list is filled first, so AssertCamera has entries to match against.
		AssertList ();
		AssertCamera ();
		return;
	}

	public void Shutdown ()
	{
		// A new delegate for the same target and method counts as equal, so this removes the
		// handler added in the constructor.
		cameraList.CamerasChanged -= new  EventHandler (OnAvailableCamerasChanged);
		control.CurrentCameraChanged -= new  EventHandler (OnCameraChanged);
		if (statusCamera != null) {
			statusCamera.StatusChanged -= new  EventHandler (OnCameraStatusChanged);
		}
		statusCamera = null;
		return;
	}

	private void OnAvailableCamerasChanged (object? sender, EventArgs e)
	{
		AssertList ();
		return;
	}

	private void AssertList ()
	{
		cameras.SetItems (cameraList.Cameras);
		return;
	}

	private void OnCameraStatusChanged (object? sender, EventArgs e)
	{
		RaiseChanged ();
		return;
	}

	private void OnCameraChanged (object? sender, EventArgs e)
	{
		// The handler is detached from the previous camera before switching, so status events from
		// a camera that is no longer current stop raising Changed.
		if (statusCamera != null) {
			statusCamera.StatusChanged -= new  EventHandler (OnCameraStatusChanged);
		}
		statusCamera = control.CurrentCamera;
		if (statusCamera != null) {
			statusCamera.StatusChanged += new  EventHandler (OnCameraStatusChanged);
		}
		AssertCamera ();
		RaiseChanged ();
		return;
	}

	private void AssertCamera ()
	{
		App.Imaging.ICamera? camera = control.CurrentCamera;
		if (camera == null) {
			cameras.Select (null);
			return;
		}
		// Matches by serial number. If there is no match, node is null and the selection is
		// cleared. That triggers OnSelectedChanged, which falls back to cameraList.First.
		App.Imaging.INamedValue<IAvailableCamera>? node = cameras.Items2.FirstOrDefault ((App.Imaging.INamedValue<IAvailableCamera> i) => i.Item.SerialNumber == camera.SerialNumber);
		cameras.Select (node);
		return;
	}

	public void SetCamera (IAvailableCamera? camera)
	{
		// In demo mode SetCamera does not switch cameras. It only records the requested serial so
		// that RevertFromDemoCam restores it. A null camera is ignored.
		if (isDemoCam) {
			if (camera != null) {
				previousCamera = camera.SerialNumber;
			}
			return;
		}
		// A null camera means the camera returned by cameraList.First is used.
		if (camera == null) {
			bool selected = controlList.TrySelect (control, cameraList.First.SerialNumber);
		}
		else {
			controlList.TrySelect (control, camera.SerialNumber);
		}
	}

	private void OnSelectedChanged (object? sender, EventArgs e)
	{
		App.Imaging.INamedValue<IAvailableCamera>? camera = cameras.Selected2;
		if (camera == null) {
			// With nothing selected, control falls back to the camera returned by
			// cameraList.First.
			bool selected = controlList.TrySelect (control, cameraList.First.SerialNumber);
			return;
		}
		controlList.TrySelect (control, camera.Item.SerialNumber);
		return;
	}

	public void ChangeToDemoCam ()
	{
		// Repeated calls do nothing, so the camera saved on the first call is not overwritten by
		// the demo camera.
		if (isDemoCam) {
			return;
		}
		isDemoCam = true;
		// Dereferences CurrentCamera, so a current camera must exist at this point.
		previousCamera = control.CurrentCamera.SerialNumber;
		bool selected = controlList.TrySelect (control, cameraList.Status.SerialNumber);
		return;
	}

	public void RevertFromDemoCam ()
	{
		// Restores the saved serial, or the one SetCamera recorded during demo mode. A second call
		// does nothing.
		if (isDemoCam == false) {
			return;
		}
		isDemoCam = false;
		bool selected = controlList.TrySelect (control, previousCamera);
		return;
	}

	public IAvailableCamera DemoCam
	{
		get {
			return demoCam;
		}
	}

	public App.Imaging.INamedValueList<IAvailableCamera> Cameras
	{
		get {
			return cameras;
		}
	}

	/// <summary>
	/// Requires a current camera and throws if there is none.
	/// </summary>
	public ICameraDetails Details
	{
		get {
			return control.CurrentCamera.Details;
		}
	}

}
