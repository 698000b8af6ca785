using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The colour mode of the camera.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraColourMode
    {
        CameraDefault = 0,
        Mono = 1,
        Colour = 2,
    }
}
