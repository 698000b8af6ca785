/*
 * Lists the automatic range calculation choices as an enum with explicit values 0 to 11, so stored
 * numbers keep their meaning even if members are reordered.
 */
using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// The type of automatic range calculation.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AutoRangeCalculatorType
    {
        FullRange = 0,
        FullRangeMinus = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        MeanSD = 5,
        MaxPeak = 6,
        ConvolutionTemporalLinear = 7,
        ConvolutionTemporalCameraResponse = 8,
        Linear = 9,
        AdvancedLinear = 10,
        BoxMullerPow2 = 11,
    }
}
