using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The colour type of the camera.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraColourType
    {
        Unknown = 0,
        Mono = 1,
        Colour = 2,
    }
}
