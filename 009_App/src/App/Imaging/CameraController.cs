/*
 * Runs captures on one camera and numbers each instance from a static counter. It starts in the
 * NotRunning state with an empty CameraWrapper, fresh ExposureDefaults and a zero duration.
 * Changes and failures from the wrapper both go to one handler. Elapsed, Exposures and Frames read
 * their values from the defaults object. Percent and Duration return the controller's own fields.
 */
using System;

namespace App.Imaging;
public partial class CameraController : ICameraController
{
	private int index;
	private CameraWrapper camera;
	private Ixsalin.Core.CameraControlStatus status;
	private DateTime startTime;
	private ExposureDefaults defaults;
	private TimeSpan duration;
	private TimeSpan remaining;
	private double percent;
	private static int instanceCount;
	public CameraController ()
	{
		// The counter is incremented before it is assigned, so the first controller gets 1 and the
		// second gets 2. RetryCount returns this number.
		index = instanceCount = instanceCount + 1;
		camera = new  CameraWrapper (null);
		status = Ixsalin.Core.CameraControlStatus.NotRunning;
		defaults = new  ExposureDefaults ();
		duration = TimeSpan.Zero;
		// OnCameraEvent serves both subscriptions, so its signature must fit both EventHandler and
		// ImageChangedHandler.
		camera.Changed += new  EventHandler (OnCameraEvent);
		camera.Failed += new  ImageChangedHandler (OnCameraEvent);
		return;
	}

	public event EventHandler Started;

	public event EventHandler Faulted;

	public event EventHandler Progressed;

	public event EventHandler Completed;

	public event EventHandler Cancelled;

	public int RetryCount
	{
		get {
			return index;
		}
	}

	public ICamera Camera
	{
		get {
			return camera;
		}
	}

	public Ixsalin.Core.CameraControlStatus ControlStatus
	{
		get {
			return status;
		}
	}

	public TimeSpan Elapsed
	{
		get {
			return defaults.DefaultDuration;
		}
	}

	public int Exposures
	{
		get {
			return defaults.MinBinning;
		}
	}

	public int Frames
	{
		get {
			return defaults.MaxBinning;
		}
	}

	public double Percent
	{
		get {
			return percent;
		}
	}

	public TimeSpan Duration
	{
		get {
			return duration;
		}
	}

}
