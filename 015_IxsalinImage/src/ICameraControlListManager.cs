/*
 * Creates and removes camera controls and binds a control to a camera chosen by serial number;
 * removal and binding report success as a bool.
 */
using System;

namespace Ixsalin.Image
{
    public interface ICameraControlListManager
    {
        ICameraControl CreateCameraControl();
        IRealCameraControl CreateRealCameraControl();
        bool RemoveCameraControl(ICameraControl control);
        bool SetCamera(ICameraControl control, String serialNumber);
    }
}
