/*
 * Offers a choice of cameras and the current camera details, and sets the camera from chosen
 * details.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface ICameraSettings
    {
        IChoices<ICameraDetails2> Cameras { get; }
        ICameraDetails2 Details { get; }

        void SetCamera(ICameraDetails2 camera);
    }
}
