/*
 * Presents an IPixelStretcher through holder objects that can be pointed at another stretcher or
 * cleared, so consumers keep one stable set of references while the source changes. Set copies or
 * rebinds each of the eight members from the given stretcher, or clears them all when given null,
 * and then fires ValuesUpdated. The parameterless constructor starts with empty holders, auto
 * range off, FullRange type, bound-to-range off and no source for ValuesUpdated.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class PixelStretcherHolder : IPixelStretcher
    {
        private SmartRangeIntHolder black;

        private SmartRangeIntHolder white;

        private SmartRangeIntHolder gray;

        private SmartSettableHandlerHolder<bool> autoRange;

        private SmartSettableHandlerHolder<AutoRangeCalculatorType> autoRangeType;

        private SmartRangeDoubleHolder nmrSD;

        private SmartSettableHandlerHolder<bool> boundToRange;

        private SmartFunctionHolder<IPixelStretcherInfo> valuesUpdated;

        public PixelStretcherHolder()
        {
            this.black = new SmartRangeIntHolder();
            this.white = new SmartRangeIntHolder();
            this.gray = new SmartRangeIntHolder();

            this.autoRange = new SmartSettableHandlerHolder<bool>(PixelStretcher.AutoRangeDefault);
            // Starts at FullRange, whereas PixelStretcher itself starts at Medium, so the value
            // shown before Set need not match any stretcher.
            this.autoRangeType = new SmartSettableHandlerHolder<AutoRangeCalculatorType>(AutoRangeCalculatorType.FullRange);
            this.nmrSD = new SmartRangeDoubleHolder();
            this.boundToRange = new SmartSettableHandlerHolder<bool>(false);
            // The cast picks the constructor overload that takes an ISmartFunction, starting with
            // no source.
            this.valuesUpdated = new SmartFunctionHolder<IPixelStretcherInfo>((ISmartFunction<IPixelStretcherInfo>)null);
        }

        /// <summary>
        /// Binds to the given stretcher right away. A null argument leaves all holders cleared.
        /// </summary>
        public PixelStretcherHolder(IPixelStretcher pixelStretcher)
            : this()
        {
            this.Set(pixelStretcher);
        }

        public void Set(IPixelStretcher pixelStretcher)
        {
            if (pixelStretcher == null)
            {
                this.black.Clear();
                this.white.Clear();
                this.gray.Clear();
                this.autoRange.Clear();
                this.autoRangeType.Clear();
                this.nmrSD.Clear();
                this.boundToRange.Clear();
                this.valuesUpdated.Clear();
            }
            else
            {
                this.black.SetFrom(pixelStretcher.Black);
                this.white.SetFrom(pixelStretcher.White);
                this.gray.SetFrom(pixelStretcher.Gray);
                this.autoRange.SetHandler(pixelStretcher.AutoRange);
                this.autoRangeType.SetHandler(pixelStretcher.AutoRangeType);
                this.nmrSD.SetFrom(pixelStretcher.NmrSD);
                this.boundToRange.SetHandler(pixelStretcher.BoundToRange);
                this.valuesUpdated.Set(pixelStretcher.ValuesUpdated);
            }
            // Runs after both branches, so listeners hear about a new source and about a clear
            // alike.
            this.valuesUpdated.FireUpdated(new PixelStretcherInfo(pixelStretcher));
        }

        public ISmartFunction<IPixelStretcherInfo> ValuesUpdated
        {
            get { return this.valuesUpdated; }
        }

        public ISmartRangeInt Black
        {
            get { return this.black; }
        }

        public ISmartRangeInt White
        {
            get { return this.white; }
        }

        public ISmartRangeInt Gray
        {
            get { return this.gray; }
        }

        public ISetableSmartHandler<bool> AutoRange
        {
            get { return this.autoRange; }
        }

        public ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType
        {
            get { return this.autoRangeType; }
        }

        public ISmartRangeDouble NmrSD
        {
            get { return this.nmrSD; }
        }

        public ISetableSmartHandler<bool> BoundToRange
        {
            get { return this.boundToRange; }
        }
    }
}
