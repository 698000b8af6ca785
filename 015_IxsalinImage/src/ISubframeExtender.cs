/*
 * Adds helpers that write all four subframe values in one call. They can set explicit values, a
 * centered region sized as a percentage of the maximum, or a copy of another subframe.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ISubframeExtender
    {
        public static void Set(this ISubframe subframe, int x, int y, int width, int height)
        {
            // Each value is a separate assignment in the order X, Y, Width, Height, so change
            // listeners on the target run after each one.
            subframe.X.Value.Value = x;
            subframe.Y.Value.Value = y;
            subframe.Width.Value.Value = width;
            subframe.Height.Value.Value = height;
        }

        /// <summary>
        /// 75% would make a 75% region in the center
        /// </summary>
        /// <param name="subframe"></param>
        /// <param name="percent"></param>
        public static void SetCenter(this ISubframe subframe, double percent)
        {
            double scale = 0.01 * percent;
            // For example, with percent 75 and Width.Max 1000, scale is 0.75 and start 0.125,
            // which gives X 125 and Width 750.
            double start = (1 - scale) / 2;
            subframe.X.Value.Value = Equation.ClosestInt(start * subframe.Width.Max.Value);
            subframe.Y.Value.Value = Equation.ClosestInt(start * subframe.Height.Max.Value);
            subframe.Width.Value.Value = Equation.ClosestInt(scale * subframe.Width.Max.Value);
            subframe.Height.Value.Value = Equation.ClosestInt(scale * subframe.Height.Max.Value);
        }

        /// <summary>
        /// Reads the other subframe's current values and writes them through the four-value Set, in
        /// the same order.
        /// </summary>
        public static void Set(this ISubframe subframe, ISubframe value)
        {
            Set(subframe,
                value.X.Value.Value,
                value.Y.Value.Value,
                value.Width.Value.Value,
                value.Height.Value.Value);
        }
    }
}
