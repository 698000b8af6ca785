using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The A3V3 supply mode of Sony IMX cameras.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsSonyIMXA3V3SupplyMode
    {
        AlwaysLow = 0,
        AlwaysHigh = 1,
        LowDuringExposure = 2,
        HighDuringRead = 3,
    }
}
