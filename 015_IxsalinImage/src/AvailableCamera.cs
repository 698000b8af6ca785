/*
 * Holds one detected camera's serial number, display name, type and the device index used to open
 * it, all fixed at construction; ToString returns the name so lists can show it directly.
 */
namespace Ixsalin.Image
{

	public class AvailableCamera : IAvailableCamera
	{
		public AvailableCamera(string serialNumber, string name, CameraType type, int deviceNumber)
		{
			this.SerialNumber = serialNumber;
			this.Name = name;
			this.Type = type;
			this.DeviceNumber = deviceNumber;
		}

		public override string ToString()
		{
			return this.Name;
		}

		public string SerialNumber { get; private set; }
		public string Name { get; private set; }
		public CameraType Type { get; private set; }

		public int DeviceNumber { get; private set; }
	}
}
