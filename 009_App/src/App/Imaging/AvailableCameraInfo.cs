/*
 * Describes a camera that can be selected. The serial number, name, type and device number are set
 * once by the constructor through private setters, and ToString returns the name.
 */
namespace App.Imaging;
public class AvailableCameraInfo : Ixsalin.Core.IAvailableCamera
{
	private string serialNumber;
	private string name;
	private Ixsalin.Core.CameraType type;
	private int deviceNumber;
	/// <summary>
	/// The serial number and name may be null. A null name makes ToString return null as well.
	/// </summary>
	public AvailableCameraInfo (string? serialNumber, string? name, Ixsalin.Core.CameraType type, int deviceNumber)
	{
		SerialNumber = serialNumber;
		Name = name;
		Type = type;
		DeviceNumber = deviceNumber;
		return;
	}

	public override string? ToString ()
	{
		return Name;
	}

	public string? SerialNumber
	{
		get {
			return serialNumber;
		} private set {
			serialNumber = value;
		}
	}

	public string? Name
	{
		get {
			return name;
		} private set {
			name = value;
		}
	}

	public Ixsalin.Core.CameraType Type
	{
		get {
			return type;
		} private set {
			type = value;
		}
	}

	public int DeviceNumber
	{
		get {
			return deviceNumber;
		} private set {
			deviceNumber = value;
		}
	}

}
