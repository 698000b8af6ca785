using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The HDR mode of the camera.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsHDRMode
    {
        Off = 0,
        Stretch = 1,
        CombinedExposure = 2,
        CombinedGain = 3,
    }
}
