/*
 * Represents "no camera" so it can sit in camera lists and act as a camera. Name and SerialNumber
 * both return the same encoded resource string, Type is None and DeviceNumber is -1.
 */
namespace App.Imaging;
public class PlaceholderCamera : CameraBase, ICameraControls, ICameraSession, ICamera, Ixsalin.Core.IAvailableCamera
{
	public const string NoName = "None";
	public const string NoSerialNumber = "None";
	private Ixsalin.Core.CameraDetails details;
	public PlaceholderCamera (IFilterPipeline pipeline) : base (pipeline)
	{
		details = new  Ixsalin.Core.CameraDetails ();
		return;
	}

	public override string ToString ()
	{
		return Name;
	}

	public string Name
	{
		get {
			return EncodedResources.GetString (2794);
		}
	}

	public string SerialNumber
	{
		get {
			return EncodedResources.GetString (2794);
		}
	}

	public Ixsalin.Core.CameraType Type
	{
		get {
			return Ixsalin.Core.CameraType.None;
		}
	}

	public int DeviceNumber
	{
		// -1 cannot collide with 0, the device number CameraDevice uses by default.
		get {
			return -1;
		}
	}

	public Ixsalin.Core.ICameraDetails Details3
	{
		get {
			return details;
		}
	}

}
