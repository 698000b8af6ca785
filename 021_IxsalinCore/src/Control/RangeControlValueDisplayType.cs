using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Range control value display type.
    /// </summary>
    public enum RangeControlValueDisplayType
    {
        /// <summary>
        /// Raw
        /// </summary>
        Raw,
        /// <summary>
        /// Int
        /// </summary>
        Int,
        /// <summary>
        /// 1dp
        /// </summary>
        OneDP,

        /// <summary>
        /// 2dp
        /// </summary>
        TwoDP,

        ThreeDecimalPlaces,

        /// <summary>
        /// The value as text in a box the user can type in
        /// </summary>
        Text,

        /// <summary>
        /// The value alone, without a slider
        /// </summary>
        Value,

        /// <summary>
        /// The value with the range's minimum and maximum
        /// </summary>
        WithMinMax
    }
}
