namespace Ixsalin.Image
{
    /// <summary>
    /// Static class that extends the IImageAlignCalculator class.
    /// </summary>
    public static class IImageAlignCalculatorExtender
    {
        /// <summary>
        /// Calculates the specified one.
        /// </summary>
        /// <param name="calculator">The calculator.</param>
        /// <param name="one">one.</param>
        /// <param name="two">two.</param>
        /// <param name="param">The param.</param>
        /// <returns>System.Boolean.</returns>
        public static bool Calculate(this IImageAlignCalculator calculator, IImage one, IImage two, out IImageAlignParameters param)
        {
            IImageAlignCalculatorIntermediateResults results;
            return calculator.Calculate(one, two, out param, out results);
        }
    }
}
