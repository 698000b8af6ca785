/*
 * Decides whether a camera of the given type is allowed.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraFilter
    {
        bool AllowCamera(IxsalinCameraType cameraType);
    }
}
