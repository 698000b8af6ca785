/*
 * Stacks a stream of astronomical frames into one combined image. A settings base class holds each
 * option as an observable handler, and the stacker subclass adds the processing. Each frame passed
 * to Update goes through DoUpdate. Saturated frames can only start a new stack. Other frames get
 * star extraction, a quality check and an FWHM value, then either restart the stack, are rejected,
 * or are aligned against the current stacked image and combined. The count iImage, the stats, the
 * previous-image snapshot and the enable flags of the remove and reset actions are shared state
 * kept in step by AddImage, OnRemoveImage and OnResetStacking.
 */
using Ixsalin.Core;
using System;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class AstroImageStackerSettingsDetails : BaseTimeListener, IAstroImageStackerSettingsDetails
    {
        public const bool StackImageDefault = false;

        public const bool InfiniteStackingDefault = true;
        /// <summary>
        /// The stack limit runs from 0 to 10 in steps of 1 and starts at 1. With InfiniteStacking
        /// off, a limit of 1 clamps the count to 1 on every frame, so IsFirst makes each frame
        /// restart the stack.
        /// </summary>
        public const int StackLimitMinDefault = 0;
        public const int StackLimitMaxDefault = 10;
        public const int StackLimitValueDefault = 1;
        public const int StackLimitIncDefault = 1;

        public const bool AddQToFWHMDefault = true;
        public const bool RejectFWHMDefault = false;
        /// <summary>
        /// Selectable FWHM rejection thresholds, filled once by the static constructor and shared
        /// by every instance as the list behind FWHMRejectionLevel.
        /// </summary>
        public static IArray<double> FWHMRejectionValues;

        public const bool AutoResetStackDefault = false;

        public const bool UseImageAlignerDefault = true;

        public const DebayerMode DebayerModeDefault = Ixsalin.Image.DebayerMode.Normal;

        public const PixelCombineType PixelCombineTypeDefault = Ixsalin.Image.PixelCombineType.SigmaThrow;

        public const ImageCombineFailType ImageCombineFailTypeDefault = Ixsalin.Image.ImageCombineFailType.KeepNewer;
        
        /// <summary>
        /// Builds the threshold list in two parts: tenths below 10, then halves from 10.5 to 20.0.
        /// Repeated addition of 0.1 drifts (the third step gives 0.30000000000000004), so each
        /// value is snapped to the nearest tenth through ClosestInt(10 * d). Steps of 0.5 are exact
        /// in binary, so the second loop adds its 20 values unrounded.
        /// </summary>
        static AstroImageStackerSettingsDetails()
        {
            var fwhmRejectionValues = new SimpleArray<double>();

            for (double d = 0.1; d < 10.0; d += 0.1)
            {
                fwhmRejectionValues.Add(0.1 * Equation.ClosestInt(10.0 * d), true);
            }
            for (double d = 10.5; d <= 20.0; d += 0.5)
            {
                fwhmRejectionValues.Add(d, true);
            }
            FWHMRejectionValues = fwhmRejectionValues;
        }
        /// <summary>
        /// Creates every handler with the class defaults; the timing helper is handed to the base
        /// listener and may be null.
        /// </summary>
        public AstroImageStackerSettingsDetails(ITimingHelper timing = null)
            : base(timing)
        {

            StackImage = new SmartHandler<bool>(StackImageDefault);

            InfiniteStacking = new SmartHandler<bool>(InfiniteStackingDefault);
            StackLimit = SmartRangeInt.CreateLinear(StackLimitMinDefault, StackLimitMaxDefault, StackLimitValueDefault, StackLimitIncDefault);

            AddQToFWHM = new SmartHandler<bool>(AddQToFWHMDefault);
            RejectFWHM = new SmartHandler<bool>(RejectFWHMDefault);

            // The rejection level picks from the fixed list rather than a linear range, and is
            // then set to 10.0 so its start does not depend on the list's own default.
            FWHMRejectionLevel = SmartRangeDouble.CreateList(FWHMRejectionValues.CreateArray());
            FWHMRejectionLevel.Value.Value = 10.0;

            AutoResetStack = new SmartHandler<bool>(AutoResetStackDefault);

            UseImageAligner = new SmartHandler<bool>(UseImageAlignerDefault);
            DebayerMode = new SmartHandler<DebayerMode>(DebayerModeDefault);
            PixelCombineType = new SmartHandler<PixelCombineType>(PixelCombineTypeDefault);
            ImageCombineFailType = new SmartHandler<ImageCombineFailType>(ImageCombineFailTypeDefault);
        }
        /// <summary>
        /// Builds defaults through the first constructor, then overwrites every setting from
        /// details.
        /// </summary>
        public AstroImageStackerSettingsDetails(IAstroImageStackerSettingsDetails details)
            : this()
        {
            SetFrom(details);
        }
        /// <summary>
        /// Copies values, not handlers, so listeners attached to this object's handlers stay in
        /// place and see each change. Range settings are copied through Value.Value, the inner
        /// value of the range.
        /// </summary>
        public void SetFrom(IAstroImageStackerSettingsDetails details)
        {
            StackImage.Value = details.StackImage.Value;

            InfiniteStacking.Value = details.InfiniteStacking.Value;
            StackLimit.Value.Value = details.StackLimit.Value.Value;

            AddQToFWHM.Value = details.AddQToFWHM.Value;
            RejectFWHM.Value = details.RejectFWHM.Value;
            FWHMRejectionLevel.Value.Value = details.FWHMRejectionLevel.Value.Value;

            AutoResetStack.Value = details.AutoResetStack.Value;

            UseImageAligner.Value = details.UseImageAligner.Value;
            DebayerMode.Value = details.DebayerMode.Value;
            PixelCombineType.Value = details.PixelCombineType.Value;
            ImageCombineFailType.Value = details.ImageCombineFailType.Value;
        }

        public ISetableSmartHandler<bool> StackImage { get; private set; }

        public ISetableSmartHandler<bool> InfiniteStacking { get; private set; }
        public ISmartRangeInt StackLimit { get; private set; }

        public ISetableSmartHandler<bool> AddQToFWHM { get; private set; }
        public ISetableSmartHandler<bool> RejectFWHM { get; private set; }
        public ISmartRangeDouble FWHMRejectionLevel { get; private set; }

        public ISetableSmartHandler<bool> AutoResetStack { get; private set; }

        public ISetableSmartHandler<bool> UseImageAligner { get; private set; }
        public ISetableSmartHandler<DebayerMode> DebayerMode { get; private set; }
        public ISetableSmartHandler<PixelCombineType> PixelCombineType { get; private set; }
        public ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; private set; }
    }
    /// <summary>
    /// The inherited settings are read on each frame, so a change takes effect from the next Update
    /// call.
    /// </summary>
    public class AstroImageStacker : AstroImageStackerSettingsDetails, IAstroImageStacker
    {

        private SmartHandler<IImage> stackedImage;
        /// <summary>
        /// Snapshot of the stack taken after each update, restored by OnRemoveImage to undo one
        /// step.
        /// </summary>
        private IImage prevImage;
        private SmartAction removeImage;
        private SmartHandler<bool> canRemoveImage;
        private SmartAction resetStacking;
        private SmartHandler<bool> canResetStacking;


        /// <summary>
        /// Number of frames the stack counts as combined; it is passed to the combiner and drives
        /// IsFirst and the enable flags of the remove and reset actions.
        /// </summary>
        private Int32 iImage;
        private ImageStackingStats stats;
        private FWHMMonitor fwhmMonitor;

        private ImagePixelListStack imageStack;

        private IImageAlignCalculator alignCalculator;
        private ImageQualityEvaluator qualityEvaluator;
        private FWHMCalculator fwhmCalculator;
        private HotPixelRemoverStarBased hotPixelRemover;

        private StarExtractorBasic starExtractor;
        /// <summary>
        /// The combiner and optional memory-mapped file factory go to the pixel stack, and the
        /// aligner is kept for DoUpdate. Both actions start disabled until an image is added.
        /// </summary>
        public AstroImageStacker(IImageAlignCalculator alignCalculator, IPixelListCombiner combiner, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null) 
            : base() 
        {
            this.alignCalculator = alignCalculator;
            

            stackedImage = new SmartHandler<IImage>();

            canRemoveImage = new SmartHandler<bool>(false);
            removeImage = new SmartAction(OnRemoveImage, canRemoveImage);

            canResetStacking = new SmartHandler<bool>(false);
            resetStacking = new SmartAction(OnResetStacking, canResetStacking);

            iImage = 0;
            stats = new ImageStackingStats();
            fwhmMonitor = new FWHMMonitor();

            imageStack = new ImagePixelListStack(combiner, memoryMappedFileFactory);

            qualityEvaluator = new ImageQualityEvaluator();
            qualityEvaluator.RejectionLevel = 100;
            fwhmCalculator = new FWHMCalculator();
            hotPixelRemover = new HotPixelRemoverStarBased();
            starExtractor = new StarExtractorBasic();
        }

        /// <summary>
        /// Times DoUpdate under the stacker performance section. The return value is the stacked
        /// image after the frame is handled, which is the unchanged previous result when the frame
        /// is rejected or not stacked.
        /// </summary>
        public IImage Update(IImage image)
        {
            return Performance.App.TimeFunction(
                IxsalinImagePerformanceSections.ImageStackerUpdate,
                DoUpdate,
                image);
        }
        private IImage DoUpdate(IImage image)
        {
            // Clears aligner state left from the previous frame before any branch can use it.
            alignCalculator.Reset();

            // A saturated frame is never combined and no FWHM is measured for it. It can only
            // replace the stack as a new first image; otherwise it counts as a rejection.
            if (image.IsSaturated)
            {
                if (IsFirst(image))
                {
                    AddFirstImage(image);
                    iImage = 1;
                    stats.Update(image.Details.ExposureTime);
                }
                else
                {
                    stats.AddRejection();
                }
                return stackedImage.Value;
            }


            IImageQualityEvaluatorIntermediateResults internalResults;
            IArray<IImageStar> stars = starExtractor.ExtractStars(image);
            ImageQuality quality = qualityEvaluator.Evaluate(stars, out internalResults);
            // Irregular stars above 10% widen the measured FWHM. With 30 irregular of 100 stars,
            // 0.3 - 0.1 = 0.2 and the effect is 10 * 0.2 = 2.0. At 10% or less, or with no stars,
            // the effect stays 0.
            double tiltFWHMEffect = 0.0;
            if (AddQToFWHM.Value)
            {
                var regularStarsCount = internalResults.RegularStars.Count;
                var nonRegularStarsCount = internalResults.IrregularStars.Count;
                double totalStarsCount = regularStarsCount + nonRegularStarsCount;
                if (totalStarsCount > 0.0)
                {
                    var percentageIrregular = nonRegularStarsCount / totalStarsCount;

                    if (percentageIrregular > 0.1)
                    {
                        percentageIrregular -= 0.1;
                        tiltFWHMEffect = 10.0 * percentageIrregular;
                    }
                }
            }
            double fwhm = fwhmCalculator.Calculate(image, stars, tiltFWHMEffect);
            // FWHM is capped at 250 before it reaches the monitor and the rejection check.
            if (fwhm > 250)
            {
                fwhm = 250;
            }
            // The monitor records every non-saturated frame, including those rejected below.
            fwhmMonitor.Update(image.Details.ExposureTime, fwhm);
            // The count is raised before combining, so the combiner receives a count that includes
            // this frame. With a finite limit it is clamped: with StackLimit 10, the eleventh and
            // later frames are still combined but with a count of 10.
            iImage++;

            if (!InfiniteStacking.Value)
            {
                if (iImage > StackLimit.Value.Value)
                {
                    iImage = StackLimit.Value.Value;
                }
            }
            bool isRejected = IsImageRejected(quality, fwhm);
            // A frame that starts a new stack has hot pixels removed and always becomes the
            // stacked image, even when rejected; only the stats record the difference.
            if (IsFirst(image))
            {
                hotPixelRemover.RemoveHotPixels(image.GetMainPixelList());
                AddFirstImage(image);
                if (isRejected)
                {
                    stats.AddRejection();
                }
                else
                {
                    iImage = 1;
                    stats.Update(image.Details.ExposureTime);
                }
                return stackedImage.Value;
            }
            if (isRejected)
            {
                stats.AddRejection();
                return stackedImage.Value;
            }

            IImageAlignCalculatorIntermediateResults alignIntermediateResults;
            IImageAlignParameters alignParams;
            // With the aligner off, NoMovement is used so frames combine at the same position. The
            // stars already extracted are passed to the calculator along with the frame.
            IImageAlignCalculator calculator = UseImageAligner.Value ? alignCalculator : ImageAlignCalculator.NoMovement;

            // On successful alignment the frame is combined. On failure, AutoResetStack starts a
            // new stack from this frame; otherwise the frame is counted as not stacked and the
            // stack is left as it was.
            if (calculator.Calculate(stackedImage.Value, image,
                out alignParams, out alignIntermediateResults,
                null, stars))
            {
                Performance.App.TimeAction(IxsalinImagePerformanceSections.ImageStackerUpdate_PixelCombiner,
                    () => AddImage(image, alignParams, new ImageCombinerParameters(iImage, image.Details.Width, image.Details.Height, PixelCombineType.Value, ImageCombineFailType.Value)));
            }
            else if (AutoResetStack.Value)
            {
                AddFirstImage(image);
            }
            else
            {
                stats.AddNotStacked();
                return stackedImage.Value;
            }
            // The exposure counted here belongs either to a combined frame or to a frame that
            // restarted the stack.
            stats.Update(image.Details.ExposureTime);

            return stackedImage.Value;
        }
        /// <summary>
        /// Clears the count, stats and pixel stack, then adds the frame with no align or combine
        /// parameters. This marks it as the first image and takes the count to 1.
        /// </summary>
        private IImage AddFirstImage(IImage image)
        {
            OnResetStacking();
            return AddImage(image, null, null);
        }
        /// <summary>
        /// Both the Type value and the runtime interface must match; otherwise neither the stack
        /// nor prevImage changes. Null combine parameters mark a first image, which increments the
        /// count here. Combined frames were already counted in DoUpdate.
        /// </summary>
        private IImage AddImage(IImage image, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            switch (image.Type)
            {
                case ImageType.Mono:
                    if (image is IMonoImage)
                    {
                        stackedImage.Value = imageStack.UpdateMono(image as IMonoImage, alignParameters, combineParameters);
                        prevImage = imageStack.CreatePrevMono();
                        if (combineParameters == null) iImage++;
                    }
                    break;
                case ImageType.Colour:
                    if (image is IColourImage)
                    {
                        stackedImage.Value = imageStack.UpdateColour(image as IColourImage, alignParameters, combineParameters);
                        prevImage = imageStack.CreatePrevColour();
                        if (combineParameters == null) iImage++;
                    }
                    break;
            }

            // Remove needs at least two frames, and reset needs at least one.
            canRemoveImage.Value = iImage > 1;
            canResetStacking.Value = iImage > 0;
            return stackedImage.Value;
        }
        /// <summary>
        /// Checks in order whether the frame must start a new stack: stacking off, a count of 1, no
        /// stacked image, a saturated stacked image, a different image type, or details that differ
        /// from the stacked image's. Only when every check passes is the frame combined.
        /// </summary>
        private bool IsFirst(IImage image)
        {
            if (!StackImage.Value)
            {
                return true;
            }
            if (iImage == 1)
            {
                return true;
            }
            var imageStacked = StackedImage.Value;
            if (imageStacked == null)
            {
                return true;
            }
            if (imageStacked.IsSaturated)
            {
                return true;
            }
            if (imageStacked.Type != image.Type)
            {
                return true;
            }
            if (!imageStacked.Details.IsTheSameAs(image.Details))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rejects only when RejectFWHM is on and the FWHM is strictly above the level, so a frame
        /// exactly at the level is kept.
        /// </summary>
        private bool IsImageRejected(ImageQuality quality, double fwhm)
        {
            if (!RejectFWHM.Value)
            {
                return false;
            }
            return fwhm > FWHMRejectionLevel.Value.Value;
        }

        #region remove image
        public ISmartAction RemoveImage
        {
            get
            {
                return removeImage;
            }
        }
        /// <summary>
        /// Restores the snapshot and disables itself, so a second remove first needs another added
        /// frame.
        /// </summary>
        private void OnRemoveImage()
        {

            stackedImage.Value = prevImage;
            canRemoveImage.Value = false;
            --iImage;
            stats.Remove(prevImage.Details.ExposureTime);
            imageStack.RemoveImage();

        }
        #endregion

        #region Reset Stacking
        public ISmartAction ResetStacking
        {
            get
            {
                return resetStacking;
            }
        }
        /// <summary>
        /// Clears the count, stats and pixel stack but not stackedImage, so the last result stays
        /// visible until a new frame is added.
        /// </summary>
        private void OnResetStacking()
        {
            iImage = 0;
            stats.Reset();
            imageStack.Reset();

            canRemoveImage.Value = false;
            canResetStacking.Value = false;
        }
        #endregion

        #region IAstroImageStacker

        public ISmartHandler<IImage> StackedImage
        {
            get
            {
                return stackedImage;
            }
        }

        public IImageStackingStats Stats
        {
            get { return stats; }
        }
        public IFWHMMonitor FWHMMonitor
        {
            get
            {
                return fwhmMonitor;
            }
        }

        /// <summary>
        /// Both return a shared handler that is always true.
        /// </summary>
        public ISmartHandler<bool> IsProcessing
        {
            get
            {
                return SmartHandler.AlwaysTrue;
            }
        }

        public ISmartHandler<bool> CanAddImage
        {
            get
            {
                return SmartHandler.AlwaysTrue;
            }
        }
        #endregion
    }

}
