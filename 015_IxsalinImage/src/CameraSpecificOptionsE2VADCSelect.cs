using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The ADC selection of E2V cameras.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsE2VADCSelect
    {
        ADC1 = 0,
        ADC2 = 1,
    }
}
