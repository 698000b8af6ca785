/*
 * Filters a colour image channel by channel through three lookup tables. Each table is built from
 * the pixel-stretch settings and that channel's colour-balance offset and stretch. One overload
 * writes into the pixel lists of another colour image; the other writes interleaved 24-bit bytes
 * and can sample every gap'th pixel. The tables are rebuilt on every call, so no settings carry
 * over between calls.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageFilterColour : IImageFilterColour
    {
        /// <summary>
        /// One table per channel, kept as fields so they are reused instead of allocated on every
        /// call.
        /// </summary>
        private LookupTableStandard redLookup;
        private LookupTableStandard greenLookup;
        private LookupTableStandard blueLookup;

        /// <summary>
        /// Creates a new ImageFilterColour
        /// </summary>
        public ImageFilterColour()
        {
            this.redLookup = new LookupTableStandard();
            this.greenLookup = new LookupTableStandard();
            this.blueLookup = new LookupTableStandard();
        }

        public void FilterImage(IColourImage toFilter, IColourImage result, IImageFilterDetails filterDetails)
        {
            IPixelStretcherInfo stretcher = filterDetails.PixelStretcher;
            IColourBalanceDetails balance = filterDetails.ColourBalance;

            // The offset is rounded to the nearest integer and negated, and the stretch becomes
            // its reciprocal: a RedOffset of 12.4 and a RedStretch of 2 give -12 and 0.5.
            this.redLookup.SetAll(stretcher, -Equation.ClosestInt(balance.RedOffset), 1d / balance.RedStretch);
            this.greenLookup.SetAll(stretcher, -Equation.ClosestInt(balance.GreenOffset), 1d / balance.GreenStretch);
            this.blueLookup.SetAll(stretcher, -Equation.ClosestInt(balance.BlueOffset), 1d / balance.BlueStretch);

            this.redLookup.Apply(toFilter.RedPixels, result.RedPixels);
            this.greenLookup.Apply(toFilter.GreenPixels, result.GreenPixels);
            this.blueLookup.Apply(toFilter.BluePixels, result.BluePixels);
        }

        /// <summary>
        /// Filters the image into 24 bit BGR bytes, rows of width / gap pixels (every gap'th pixel of every gap'th row).
        /// </summary>
        public void FilterImage(IColourImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1)
        {
            IPixelStretcherInfo stretcher = filterDetails.PixelStretcher;
            IColourBalanceDetails balance = filterDetails.ColourBalance;

            this.redLookup.SetAll(stretcher, -Equation.ClosestInt(balance.RedOffset), 1d / balance.RedStretch);
            this.greenLookup.SetAll(stretcher, -Equation.ClosestInt(balance.GreenOffset), 1d / balance.GreenStretch);
            this.blueLookup.SetAll(stretcher, -Equation.ClosestInt(balance.BlueOffset), 1d / balance.BlueStretch);

            // A stride of 3 with channel offsets 0, 1 and 2 places blue, green and red in each
            // 3-byte pixel.
            this.blueLookup.Apply(toFilter.BluePixels, result, gap, 3, 0);
            this.greenLookup.Apply(toFilter.GreenPixels, result, gap, 3, 1);
            this.redLookup.Apply(toFilter.RedPixels, result, gap, 3, 2);
        }
    }
}
