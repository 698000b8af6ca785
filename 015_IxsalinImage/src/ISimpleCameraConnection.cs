/*
 * Single-camera connection exposing version numbers, connection state, camera name and serial
 * number, and the camera with its control and cooling objects. TakeQuickImage returns an image for
 * a given exposure time.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISimpleCameraConnection 
    {
        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<String> CameraName { get; }
        ISmartHandler<String> SerialNumber { get; }

        IRealCamera Camera { get; }

        IImage TakeQuickImage(TimeSpan exposureTime);

        ICameraControl CameraControl { get; }

        ICoolingControl CoolingControl { get; }
    }
}
