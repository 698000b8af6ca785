/*
 * Console version of the Windows camera application; it uses the standard image OS helper and no
 * fast-mode stream writer.
 */
namespace Ixsalin.Image
{
	public class CameraAppWindowsConsole : CameraAppWindows
	{
		protected CameraAppWindowsConsole
			(
				string appName,
				Core.ITimingHelper timing,
				ICameraFilter cameraFilter = null,
				Core.IArtemisDLL artemisDLL = null,
				bool useDORVILIA = false 
			) : base(appName, timing, OSHelperImageStandard.App, cameraFilter, artemisDLL, useDORVILIA, null)
		{
		}

	}
}
