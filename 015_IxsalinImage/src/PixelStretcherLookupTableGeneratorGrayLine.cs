/*
 * Builds 65,536-entry lookup tables that map each 16-bit input level to a stretched output. One
 * table holds doubles and the other rounded ushorts, and both follow the same rule. Inputs from
 * (int)white up map to 65535, and inputs at or below black stay 0. Levels in between follow a
 * power curve k·i^b counted from black, whose exponent Equation.CalculatePowerValue derives from
 * gray's offset and the span from black to white.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class PixelStretcherLookupTableGeneratorGrayLine
    {
        #region Static Functions

        public static double[] GenerateTable(double black, double gray, double white)
        {
            double[] table = new double[UInt16.MaxValue + 1];

            // Saturates every index from (int)white upward. A white above 65535 skips this loop.
            for (int i = (int)white; i < UInt16.MaxValue + 1; i++)
            {
                table[i] = (double)UInt16.MaxValue;
            }

            double range = white - black;

            // A span of under five levels keeps only the threshold: everything below white is 0
            // and everything from white up is 65535.
            if (range < 5d)
            {
                return table;
            }

            double normGray = gray - black;

            // Gray's offset is held within 1..range-1 so that the curve has a point strictly
            // between its ends. For example, black 100, white 1100 and gray 50 give normGray 1.
            if (normGray < 1d)
            {
                normGray = 1d;
            }
            else if (normGray >= range - 1d)
            {
                normGray = range - 1d;
            }

            double b = Equation.CalculatePowerValue(normGray, range);
            // k scales the curve so that an offset equal to the full span would reach 65535. For
            // example, a span of 1000 with b = 1 gives k = 65.535.
            double k = (double)UInt16.MaxValue / Math.Pow(white - black, b);

            int arInd = (int)black;
            // Fills offsets from 1 up to just below the span, which for whole-number levels are
            // inputs black+1 to white-1. The entry at black stays 0.
            for (int i = 1; i < range; i++)
            {
                table[arInd + i] = k * Math.Pow(i, b);
            }
            return table;
        }

        /// <summary>
        /// Uses the same rule as GenerateTable, with each value rounded by Equation.ClosestUShort.
        /// </summary>
        public static ushort[] GenerateTable16(double black, double gray, double white)
        {
            ushort[] table = new ushort[UInt16.MaxValue + 1];

            for (int i = (int)white; i < UInt16.MaxValue + 1; i++)
            {
                table[i] = UInt16.MaxValue;
            }

            double range = white - black;

            if (range < 5d)
            {
                return table;
            }

            double normGray = gray - black;

            if (normGray < 1d)
            {
                normGray = 1d;
            }
            else if (normGray >= range - 1)
            {
                normGray = range - 1d;
            }

            double b = Equation.CalculatePowerValue(normGray, range);
            double k = (double)UInt16.MaxValue / Math.Pow(white - black, b);

            int arInd = (int)black;
            for (int i = 1; i < range; i++)
            {
                table[arInd + i] = Equation.ClosestUShort(k * Math.Pow(i, b));
            }
            return table;
        }

        #endregion
    }
}
