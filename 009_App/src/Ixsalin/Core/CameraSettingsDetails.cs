/*
 * Camera settings details with no state and an empty constructor.
 */
namespace Ixsalin.Core;
public class CameraSettingsDetails : ICameraSettingsDetails
{
	public CameraSettingsDetails ()
	{
		return;
	}

}
