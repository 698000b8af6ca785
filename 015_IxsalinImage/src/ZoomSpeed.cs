using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// Zoom speed choice: slow, medium or fast.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum ZoomSpeed
    {
        Slow,
        Medium,
        Fast
    }
}
