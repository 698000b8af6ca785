/*
 * Active camera app that adds service connection state, API and DLL version numbers, and a demo
 * camera.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISimpleCameraApp : IActiveCameraApp
    {
        ISmartHandler<bool> IsConnectedToService { get; }
        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }

        IDemoCam2 DemoCam { get; }
    }
}
