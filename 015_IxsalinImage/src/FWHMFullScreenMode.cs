using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The FWHM full screen mode.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum FWHMFullScreenMode
    {
        Off = 0,
        Hybrid = 1,
        GraphOnly = 2,
        NumberOnly = 3,
    }
}
