/*
 * Adjusts colour balance with an offset and a stretch for each of the red, green and blue channels
 * on an image given through SetImage, plus a switch for the original balance and an automatic
 * calculator type. IColourBalanceDetails carries the same six values as plain doubles.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IColourBalance : ISimpleUpdatable
    {
        void SetImage(IImage image);

        ISmartRangeDouble RedOffset { get; }
        ISmartRangeDouble RedStretch { get; }

        ISmartRangeDouble GreenOffset { get; }
        ISmartRangeDouble GreenStretch { get; }

        ISmartRangeDouble BlueOffset { get; }
        ISmartRangeDouble BlueStretch { get; }

        ISetableSmartHandler<bool> UseOriginalCB { get; }
        ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalanceType { get; }
    }

    public interface IColourBalanceDetails
    {
        double RedOffset { get; }
        double RedStretch { get; }

        double GreenOffset { get; }
        double GreenStretch { get; }

        double BlueOffset { get; }
        double BlueStretch { get; }
    }
}
