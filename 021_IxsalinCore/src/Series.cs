/*
 * Builds value raised to each integer power from startPower to endPower inclusive. For example,
 * (0, 3, 2) gives 1, 2, 4, 8. If startPower is greater than endPower, the list is empty.
 */
using System;

namespace Ixsalin.Core
{
    public static class Series
    {
        public static IArray<double> GeneratePowerSeries(int startPower, int endPower, double value)
        {
            var array = new SimpleArray<double>();
            for (var i = startPower;i <= endPower;i++)
            {
                array.Add(Math.Pow(value, i));
            }
            return array;
        }
    }
}
