/*
 * Adapts the Windows camera app to WPF: a new WPF image helper goes to the base constructor, and
 * all other arguments pass through unchanged.
 */
using System;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    public class CameraAppWPF : CameraAppWindows
    {
        protected CameraAppWPF(
            String appName,
            ITimingHelper timing,
            ICameraFilter cameraFilter = null,
            IArtemisDLL artemisDLL = null,
            bool useDORVILIA = false,
            IFastModeStreamWriter fmsw = null)
            : base(appName, timing, new OSHelperImageWPF(), cameraFilter, artemisDLL, useDORVILIA, fmsw)
        {
            InitWPF.Init();
        }
    }
}
