/*
 * Static store of what the driver knows about the attached camera. Assigning a description string
 * sets SensorName by case-sensitive substring matching within three description families.
 * SensorType then combines IsColour with SensorName, so IsColour and Description should both be
 * set before SensorType is read. The Bayer offsets are only stored here and start at zero.
 */
using System;
using Ixsalin.Core;
using ASCOM.DeviceInterface;

namespace ASCOM.Ixsalin
{
    internal static class IxsalinCamera
    {
        /// <summary>
        /// Write-only; a null value throws from the first Contains call. If the value matches none
        /// of "Art", "ATK" or "IXSALIN", SensorName keeps its previous value, which is null if no
        /// earlier description matched.
        /// </summary>
        internal static string Description
        {
            set
            {
                // Need some way of deriving this from available campera data this is just bodged

                if (value.Contains("Art"))
                {
                    if (value.Contains("254"))
                    {
                        SensorName = "ICX254";
                        return;
                    }
                    if (value.Contains("255"))
                    {
                        SensorName = "ICX255";
                        return;
                    }
                    if (value.Contains("424"))
                    {
                        SensorName = "ICX424";
                        return;
                    }
                    if (value.Contains("429"))
                    {
                        SensorName = "ICX429";
                        return;
                    }
                    if (value.Contains("285"))
                    {
                        SensorName = "ICX285";
                        return;
                    }
                    // Unlike the IXSALIN branch, the unmatched case here keeps the whole
                    // description in the name.
                    SensorName = "Unknown " + value;
                    return;
                }
                if (value.Contains("ATK"))
                {
                    // For example, a description with "ATK" and no "HR" gives "ICX429", which
                    // SensorType reports as CMYG when IsColour is true.
                    SensorName = value.Contains("HR") ? "ICX285" : "ICX429";
                    return;
                }
                if (value.Contains("IXSALIN"))
                {
                    // Must come before the "16IC" test, since any "16IC-S" string also contains
                    // "16IC" and would otherwise get "ICX424".
                    if (value.Contains("16IC-S"))
                    {
                        SensorName = "ICX415";
                        return;
                    }
                    if (value.Contains("16IC"))
                    {
                        SensorName = "ICX424";
                        return;
                    }
                    if (value.Contains("314E"))
                    {
                        SensorName = "ICX205";
                        return;
                    }
                    if (value.Contains("314L") || value.Contains("414"))
                    {
                        SensorName = "ICX285";
                        return;
                    }
                    if (value.Contains("320"))
                    {
                        SensorName = "ICX274";
                        return;
                    }
                    if (value.Contains("383"))
                    {
                        SensorName = "KAF8300";
                        return;
                    }
                    if (value.Contains("4000"))
                    {
                        SensorName = "KAI04022";
                        return;
                    }
                    if (value.Contains("11000"))
                    {
                        SensorName = "KAI11002";
                        return;
                    }
                    if (value.Contains("Titan"))
                    {
                        SensorName = "ICX424";
                        return;
                    }
                    if (value.Contains("4120"))
                    {
                        SensorName = "ICX834AQG";
                        return;
                    }
                    if (value.Contains("One-9") || value.Contains("490"))
                    {
                        SensorName = "ICX814";
                        return;
                    }
                    if (value.Contains("One-6") || value.Contains("460"))
                    {
                        SensorName = "ICX694";
                        return;
                    }
                    if (value.Contains("428"))
                    {
                        SensorName = "ICX674";
                        return;
                    }
                    // Any IXSALIN description with no listed model string falls through to here.
                    SensorName = "Unknown";
                }
            }
        }

        /// <summary>
        /// Backing field read directly by SensorType.
        /// </summary>
        private static bool isColour;

        internal static bool IsColour
        {
            get { return isColour; }
            set { isColour = value; }
        }

        internal static SensorType SensorType
        {
            get
            {
                // Monochrome wins whatever the sensor name, including a null one.
                if (!isColour) return SensorType.Monochrome;
               
                // Exact string comparison, so only a SensorName of "ICX429" yields CMYG; every
                // other colour sensor, including "Unknown" ones, is reported as RGGB.
                return SensorName == "ICX429" ? SensorType.CMYG : SensorType.RGGB;
            }
        }

        /// <summary>
        /// Nothing in this class derives these from the sensor; they stay at zero unless a caller
        /// sets them.
        /// </summary>
        internal static short BayerOffsetX { get; set; }
        internal static short BayerOffsetY { get; set; }

        static IxsalinCamera()
        {
            BayerOffsetX = 0;
            BayerOffsetY = 0;
            IsColour = false;
        }

        /// <summary>
        /// Only the Description setter writes this.
        /// </summary>
        internal static string SensorName { get; private set; }

    }
}
