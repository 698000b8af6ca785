/*
 * Layers the auto-range interfaces: a reader of black, white and gray levels with an Updated
 * event, an editor that computes them from stats and a histogram, and a mean/SD variant with its
 * own settings.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IAutoRangeCalculator
    {
        double BlackLevel { get; }
        double WhiteLevel { get; }
        double GrayLevel { get; }

        event EventHandler Updated;
    }

    public interface IAutoRangeCalculatorEditor : IAutoRangeCalculator
    {
        void Calculate(IStats stats, IHistogram histogram);
    }

    public interface IAutoRangeCalculatorMeanSD : IAutoRangeCalculatorEditor
    {
        ISmartRangeDouble NmrSD { get; }
        ISetableSmartHandler<bool> BoundToRange { get; }
    }
}
