using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The histogram axis type.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum HistogramAxisType
    {
        Normal = 0,
        Log = 1,
    }
}
