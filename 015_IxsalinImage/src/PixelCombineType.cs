using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// Pixel combine method: none, average, sigma clip or sigma throw.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum PixelCombineType
    {
        None,
        Average,
        SigmaClip,
        SigmaThrow
    }
}
