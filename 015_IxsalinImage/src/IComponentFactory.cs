/*
 * Creates focuser and guider-control managers from a timing helper and a settings directory; the
 * guider manager also takes a camera.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IComponentFactory
    {
        IFocuserManager CreateFocuserManager(ITimingHelper timingHelper, String settingsDir);
        IGuiderControlManager CreateGuiderControlManager(ITimingHelper timingHelper, ICamera2 camera, String settingsDir);
    }
}
