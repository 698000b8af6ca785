using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The type of camera.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraType
    {
        Real = 0,
        Demo = 1,
        None = 2,
    }
}
