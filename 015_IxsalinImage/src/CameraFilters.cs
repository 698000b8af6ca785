/*
 * Camera filters that decide, by camera type, whether the manager may connect a device. One
 * accepts every type, one accepts all but the listed types, and CameraFilters offers a shared
 * accept-all instance.
 */
using System.Linq;

namespace Ixsalin.Image
{
    public class CameraFilterAcceptAll : ICameraFilter
    {
        public bool AllowCamera(Core.IxsalinCameraType cameraType)
        {
            return true;
        }
    }

    public class CameraFilterAcceptAllExcept : ICameraFilter
    {
        private Core.IxsalinCameraType[] prohibitedCameras;

        public CameraFilterAcceptAllExcept(params Core.IxsalinCameraType[] prohibitedCameras)
        {
            this.prohibitedCameras = prohibitedCameras;
        }

        public bool AllowCamera(Core.IxsalinCameraType cameraType)
        {
            // An empty list rejects nothing.
            return !prohibitedCameras.Contains(cameraType);
        }
    }

    public static class CameraFilters
    {
        public static ICameraFilter AcceptAll { get { return acceptAll; } }
        private static ICameraFilter acceptAll = new CameraFilterAcceptAll();
    }
}
