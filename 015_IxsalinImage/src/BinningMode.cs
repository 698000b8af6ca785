using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The binning mode.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum BinningMode
    {
        Normal = 0,
        Colour = 1,
    }
}
