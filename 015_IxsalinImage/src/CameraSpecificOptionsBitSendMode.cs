using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The bit send mode of the camera.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsBitSendMode
    {
        Bit16Mode = 0,
        Bit12Mode = 1,
    }
}
