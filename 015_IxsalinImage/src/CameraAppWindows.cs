/*
 * Windows camera application base that fixes the application type to NotInCore and uses an
 * accept-all camera filter when none is given.
 */
using Ixsalin.Core;
using System.Windows.Interop;

namespace Ixsalin.Image
{
	public class CameraAppWindows : CameraAppBase
	{
		protected CameraAppWindows
			(
			string appName,
			ITimingHelper timing,
			IOSHelperImage osHelper,
			ICameraFilter cameraFilter = null,
			IArtemisDLL artemisDLL = null,
			bool useDORVILIA = false,
			IFastModeStreamWriter fmsw = null
			) : base(appName, IxsalinApplicationType.NotInCore, timing, osHelper, cameraFilter ?? CameraFilters.AcceptAll, artemisDLL, useDORVILIA, fmsw)
		{
		}
	}
}
