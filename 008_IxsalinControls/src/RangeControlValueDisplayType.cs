using System;

namespace Ixsalin.Controls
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
        TwoDP
    }
}
