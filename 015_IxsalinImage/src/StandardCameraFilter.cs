/*
 * An allow-list filter: a camera type passes only if it is among the types given to the
 * constructor, so an empty list rejects every camera.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StandardCameraFilter : ICameraFilter
    {
        Core.IxsalinCameraType[] allowedCameras;
        public StandardCameraFilter(params Core.IxsalinCameraType[] allowedCameras)
        {
            this.allowedCameras = allowedCameras;
        }
        public bool AllowCamera(IxsalinCameraType cameraType)
        {
            return allowedCameras.Contains(cameraType);
        }
    }
}
