/*
 * Uploads firmware from a file path or a byte array. Each overload returns a bool and gives an
 * ArtemisError through an out parameter.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFirmwareUploader
	{
		ISmartHandler<bool> CanUploadFirmware { get; }
		bool UploadFirmware(string file, out ArtemisError error);
		bool UploadFirmware(byte[] data, out ArtemisError error);
	}
}
