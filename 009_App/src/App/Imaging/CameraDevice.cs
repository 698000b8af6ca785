/*
 * A physical camera selected by device number. It starts disconnected, with a zero handle, empty
 * details and a new DualCounter, which Commands exposes as frame bounds. All instances share one
 * static placeholder camera, built on the static fallback pipeline from CameraProvider.Provider.
 */
using System;

namespace App.Imaging;
public class CameraDevice : CameraBase, ICameraControls, ICameraSession, ICamera
{
	private int deviceNumber;
	private nint handle;
	private bool connected;
	private string serialNumber;
	private Ixsalin.Core.CameraDetails details;
	private DualCounter counter;
	private ResultFormat format;
	private IExposureRequest request;
	private DateTime startTime;
	public CameraDevice (IFilterPipeline pipeline, int deviceNumber = 0) : base (pipeline)
	{
		this.deviceNumber = deviceNumber;
		handle = IntPtr.Zero;
		connected = false;
		details = new  Ixsalin.Core.CameraDetails ();
		counter = new  DualCounter ();
		return;
	}

	/// <summary>
	/// Created when the type is first used and returned unchanged by every call to Placeholder.
	/// </summary>
	static PlaceholderCamera placeholder = new  PlaceholderCamera (CameraProvider.Provider);
	public static ICameraControls Placeholder
	{
		get {
			return placeholder;
		}
	}

	public string SerialNumber
	{
		get {
			return serialNumber;
		}
	}

	public Ixsalin.Core.ICameraDetails Details2
	{
		get {
			return details;
		}
	}

	public IFrameBounds Commands
	{
		get {
			return counter;
		}
	}

}
