using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The type of automatic colour balance calculation.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AutoColourBalanceCalculatorType
    {
        None = 0,
        AutoAdjust = 1,
        Manual = 2,
    }
}
