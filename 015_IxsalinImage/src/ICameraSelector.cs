/*
 * Chooses the active camera from the available camera details, with a demo camera that can be
 * switched to and reverted from.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSelector
    {
        void SetCamera(ICameraDetails2 details);
        void SetToDemoCam();
        void RevertFromDemoCam();

        IDemoCam2 DemoCam { get; }

        IArray<ICameraDetails2> AvailableCameras { get; }
        ISmartHandler<ICameraDetails2> ActiveCameraDetails { get; }
    }
}
