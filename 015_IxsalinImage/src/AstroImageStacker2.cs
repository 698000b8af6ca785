/*
 * Runs image stacking for a live camera feed on a worker thread and hands the results back to the
 * caller's side. The outer class is itself the settings object. Update passes the raw frame
 * together with this object to the nested thread, which copies both under inPadlock, queues a
 * command and signals itself. The thread swaps out the queued commands and snapshots the latest
 * frame and settings. It then decodes the frame, measures its stars and FWHM, and either rejects
 * it, starts a new stack with it, or aligns it and combines it into an ImagePixelListStack.
 * Results are published under outPadlock, and the outer class's repeating Cycle pulls them into
 * its own handlers.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;
using System.Diagnostics;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public class AstroImageStacker2 : AstroImageStackerSettingsDetails, IAstroImageStacker
    {
        #region AstroImageStackerThread

        /// <summary>
        /// Worker that owns the stacking state. Callers write the fields under In while holding
        /// inPadlock. The fields prefixed t_ are worked on inside Thread_Main. The fields under Out
        /// are read and written under outPadlock. Because Thread_Main holds inPadlock only to swap
        /// commands and take the snapshot, callers don't wait on a stacking pass.
        /// </summary>
        private class AstroImageStackerThread : IxsalinThreadBase, IShutdown
        {
            #region Enums

            /// <summary>
            /// Work items queued by the caller-side methods and run by Thread_Main in queue order.
            /// </summary>
            private enum AstroImageStackerCommands
            {
                Update,
                Reset,
                Revert
            }

            #endregion

            #region Data

            // In
            private Object inPadlock;
            /// <summary>
            /// Hand-over slot for the latest raw frame and a settings copy. Thread_Main takes one
            /// frame from here per wake-up, not a queue of frames.
            /// </summary>
            private RawImageTransfer inImage;
            private AstroImageStackerSettingsDetails inSettings;
            private SwitchList<AstroImageStackerCommands> commands;

            // Thread
            private IRawImage t_RawImage;
            private IImage t_Image;
            /// <summary>
            /// Stacked image as it stood before the latest add; Thread_RemoveImage swaps it back
            /// in.
            /// </summary>
            private IImage t_PrevImage;
            private AstroImageStackerSettingsDetails t_Settings;
            private Debayer3 t_Debayer;
            /// <summary>
            /// Channel buffers that the debayer reuses for every colour frame.
            /// </summary>
            private PixelList t_Red;
            private PixelList t_Green;
            private PixelList t_Blue;
            private HotPixelRemoverMonoAreaBased t_MonoHotPixelRemover;
            private IPixelListCombiner t_Combiner;
            private IImageAlignCalculator t_AlignCalculator;
            private IImage t_StackedImage;
            private ImageQualityEvaluator t_QualityEvaluator;
            private FWHMCalculator t_FWHMCalculator;
            private HotPixelRemoverStarBased t_HotPixelRemover;
            /// <summary>
            /// Number of frames in the current stack, capped at StackLimit when stacking is not
            /// infinite. A value of 0 means the next frame starts a new stack.
            /// </summary>
            private int t_iImage;
            private ImageStackingStats t_Stats;
            private FWHMMonitor t_FWHMMonitor;
            private ImagePixelListStack t_ImageStack;
            /// <summary>
            /// Extracts stars once per frame, and that one star list feeds quality, FWHM and
            /// alignment.
            /// </summary>
            private StarExtractorBasic starExtractor;

            // Out
            private Object outPadlock;
            private ImageTransfer outStackedImage;
            private FWHMMonitor outFWHMMonitor;
            private ImageStackingStatsBasic outStats;
            /// <summary>
            /// Gates for the public actions. Remove follows whether more than one frame is stacked
            /// and reset whether any frame is. Add is cleared while a submitted frame waits to be
            /// picked up.
            /// </summary>
            private ThreadSafeSmartHandler<bool> canRemoveImage;
            private ThreadSafeSmartHandler<bool> canResetStacking;
            private ThreadSafeSmartHandler<bool> canAddImage;
            private ThreadSafeSmartHandler<bool> isProcessing;

            #endregion

            #region Constructor

            /// <summary>
            /// Every component is built before Start, since Thread_Main may run as soon as Start is
            /// called. The pixel stack shares t_Combiner with the thread. The reset and remove
            /// actions are bound to OnReset and OnRevert and gated by the matching can-handlers.
            /// </summary>
            public AstroImageStackerThread(ITimingHelper timing, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
                : base("AstroImageStackerThread")
            {
                // In
                this.inPadlock = new Object();
                this.inImage = new RawImageTransfer(memoryMappedFileFactory);
                this.inSettings = new AstroImageStackerSettingsDetails();

                // Thread
                this.t_AlignCalculator = new ImageAlignCalculatorConvexHull(new StarExtractorBasic());
                this.t_Combiner = new PixelListCombinerShiftAndRotate();
                this.t_Image = null;
                this.t_Settings = new AstroImageStackerSettingsDetails();
                this.t_Red = new PixelList();
                this.t_Green = new PixelList();
                this.t_Blue = new PixelList();
                this.t_Debayer = new Debayer3(null);
                this.t_MonoHotPixelRemover = new HotPixelRemoverMonoAreaBased();
                this.t_QualityEvaluator = new ImageQualityEvaluator()
                {
                    RejectionLevel = 100
                };
                this.t_FWHMCalculator = new FWHMCalculator();
                this.t_HotPixelRemover = new HotPixelRemoverStarBased();
                this.t_iImage = 0;
                this.t_Stats = new ImageStackingStats();
                this.t_FWHMMonitor = new FWHMMonitor();
                this.t_ImageStack = new ImagePixelListStack(t_Combiner, memoryMappedFileFactory);

                // Out
                this.outPadlock = new Object();
                this.outStackedImage = new ImageTransfer(null);
                this.outStats = new ImageStackingStatsBasic();
                this.outFWHMMonitor = new FWHMMonitor();
                this.commands = new SwitchList<AstroImageStackerCommands>();
                this.starExtractor = new StarExtractorBasic();

                this.canRemoveImage = new ThreadSafeSmartHandler<bool>(timing, false);
                this.canResetStacking = new ThreadSafeSmartHandler<bool>(timing, false);
                // Adding starts enabled; reset and remove start disabled because nothing is
                // stacked yet.
                this.canAddImage = new ThreadSafeSmartHandler<bool>(timing, true);

                this.isProcessing = new ThreadSafeSmartHandler<bool>(timing, false);

                this.ResetStacking = new SmartAction(this.OnReset, canResetStacking);
                this.RemoveImage = new SmartAction(this.OnRevert, canRemoveImage);

                this.Start(this.Thread_Main);
            }
            #endregion

            #region In

            /// <summary>
            /// Called from the caller's side. The frame and a copy of the settings are stored under
            /// inPadlock, so settings changed after this call only take effect with the next
            /// Update. canAddImage stays false until the thread has taken the frame.
            /// </summary>
            public void Update(IRawImage image, IAstroImageStackerSettingsDetails settings)
            {
                lock (this.inPadlock)
                {
                    this.canAddImage.Value = false;
                    this.inImage.Set(image);
                    this.inSettings.SetFrom(settings);
                    this.commands.RemoveAndAdd(AstroImageStackerCommands.Update);
                }
                // Signals the worker outside the lock so it can take inPadlock straight away.
                this.ARESet();
            }

            /// <summary>
            /// Flags are cleared at once so the action can't be triggered again before the thread
            /// runs the reset.
            /// </summary>
            public void OnReset()
            {
                lock (this.inPadlock)
                {
                    commands.Add(AstroImageStackerCommands.Reset);
                    this.canRemoveImage.Value = false;
                    this.canResetStacking.Value = false;
                }
                this.ARESet();
            }

            /// <summary>
            /// Only remove is disabled here; reset stays available while the revert is pending.
            /// </summary>
            public void OnRevert()
            {
                lock (this.inPadlock)
                {
                    commands.Add(AstroImageStackerCommands.Revert);
                    this.canRemoveImage.Value = false;
                }
                this.ARESet();
            }
            #endregion

            #region Thread

            /// <summary>
            /// Loops until shutdown, sleeping on the auto-reset signal between batches.
            /// </summary>
            public void Thread_Main()
            {
                while (this.IsRunning)
                {
                    this.AREWaitOne();
                    // Shutdown also signals, so this re-check ends the loop without running queued
                    // work.
                    if (!this.IsRunning)
                    {
                        return;
                    }

                    IArray<AstroImageStackerCommands> actions;
                    lock (inPadlock)
                    {
                        // Swaps the queued commands out under the lock. The frame and settings are
                        // copied only once even if Update appears more than once. canAddImage is
                        // set again so the caller can submit the next frame while this one is
                        // stacked.
                        actions = commands.Switch();
                        foreach (AstroImageStackerCommands action in actions)
                        {
                            if (action == AstroImageStackerCommands.Update)
                            {
                                t_RawImage = inImage.Get();
                                t_Settings.SetFrom(inSettings);
                                this.canAddImage.Value = true;
                                break;
                            }
                        }
                    }
                    // Runs the batch outside inPadlock so new frames can be queued while stacking
                    // runs. Each Update result is published through SetStackedImage, with
                    // isProcessing true in the meantime.
                    foreach (AstroImageStackerCommands action in actions)
                    {
                        switch (action)
                        {
                            case AstroImageStackerCommands.Update:
                                this.isProcessing.SetTrue();
                                SetStackedImage(App.TimeFunction(IxsalinImagePerformanceSections.StackingThread, this.Thread_DoUpdate));
                                this.isProcessing.SetFalse();
                                break;
                            case AstroImageStackerCommands.Reset:
                                Thread_ResetStacking();
                                break;
                            case AstroImageStackerCommands.Revert:
                                Thread_RemoveImage();
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Processes one frame and returns the stacked image to publish. When the frame is
            /// rejected or not stacked, that is the unchanged current stack.
            /// </summary>
            private IImage Thread_DoUpdate()
            {
                var sw = Stopwatch.StartNew();
                this.t_AlignCalculator.Reset();
                // Unknown image types return null, which Thread_Main then publishes as the stacked
                // image.
                switch (this.t_RawImage.Type)
                {
                    case ImageType.Mono:
                        this.t_Image = new MonoImage(this.t_RawImage.Details, this.t_RawImage.Pixels, this.t_MonoHotPixelRemover);
                        break;
                    case ImageType.Colour:
                        // Debayers into the reused t_Red, t_Green and t_Blue buffers.
                        this.t_Image = this.t_Debayer.CreateImage(this.t_RawImage.Details, t_RawImage.BinningInfo, this.t_RawImage.Pixels, this.t_Red, this.t_Green, this.t_Blue);
                        break;
                    default:
                        return null;
                }

                // Saturated frames skip star analysis. They either restart the stack as its only
                // frame, with stats reset to this one exposure, or are counted as a rejection.
                if (this.t_Image.IsSaturated)
                {
                    if (this.Thread_IsFirst(this.t_Image))
                    {
                        this.Thread_AddFirstImage(this.t_Image);
                        this.t_iImage = 1;
                        this.t_Stats.Update(this.t_Image.Details.ExposureTime);
                    }
                    else
                    {
                        this.t_Stats.AddRejection();
                    }
                    return this.t_StackedImage;
                }

                sw.Restart();
                IArray<IImageStar> stars = this.starExtractor.ExtractStars(this.t_Image);
                IImageQualityEvaluatorIntermediateResults qualityResults;
                ImageQuality quality = t_QualityEvaluator.Evaluate(stars, out qualityResults);
                sw.Restart();


                // BEGIN: Evaluate star shape modifier and add to image quality
                double distanceMod = 0;
                // Penalty for misshapen stars. With 20 regular and 10 irregular stars the
                // irregular share is 1/3; minus the 0.1 allowance that is 0.2333, and times 10 it
                // gives a distanceMod of 2.333 for the FWHM calculation. At 10% or less, or with
                // no stars, it stays 0.
                if (t_Settings.AddQToFWHM.Value)
                {
                    int regulars = qualityResults.RegularStars.Count;
                    int irregulars = qualityResults.IrregularStars.Count;
                    int stars2 = regulars + irregulars;
                    if (stars2 > 0)
                    {
                        double prop = ((double)irregulars) / stars2;
                        if (prop > 0.1)
                        {
                            prop -= 0.1;
                            distanceMod = 10 * prop;
                        }
                    }
                }
                // END: Evaluate star shape modifier and add to image quality

                sw.Restart();

                double fwhm = this.t_FWHMCalculator.Calculate(this.t_Image, stars, distanceMod);
                // FWHM is clamped to 250 before it reaches the monitor and the rejection test.
                if (fwhm > 250)
                {
                    fwhm = 250;
                }

                sw.Restart();
                this.t_FWHMMonitor.Update(this.t_Image.Details.ExposureTime, fwhm);

                // Next frame count, capped when stacking is limited. With StackLimit 5 and 5
                // frames stacked, iImage becomes 6 and is then set back to 5. That capped count
                // goes into the combiner parameters.
                int iImage = this.t_iImage + 1;
                bool isInfinite = t_Settings.InfiniteStacking.Value;
                if (!isInfinite)
                {
                    int stackLimit = t_Settings.StackLimit.Value.Value;
                    if (iImage > stackLimit)
                    {
                        iImage = stackLimit;
                    }
                }

                bool rejectImage = this.Thread_IsImageRejected(quality, fwhm);

                sw.Restart();

                // Starts a new stack. With InfiniteStacking off and StackLimit 1, iImage is always
                // 1, so every frame lands here and replaces the stack.
                if (iImage == 1 || this.Thread_IsFirst(this.t_Image))
                {
                    sw.Restart();
                    // Star-based hot-pixel removal runs only on the frame that seeds a stack.
                    this.t_HotPixelRemover.RemoveHotPixels(this.t_Image.GetMainPixelList());

                    sw.Restart();
                    // The frame becomes the base even when rejected. Thread_AddFirstImage has
                    // already reset the stats, so a rejected base shows as no images and one
                    // rejection.
                    this.Thread_AddFirstImage(this.t_Image);

                    sw.Restart();
                    if (rejectImage)
                    {
                        this.t_Stats.AddRejection();
                    }
                    else
                    {
                        this.t_iImage = 1;
                        this.t_Stats.Update(this.t_Image.Details.ExposureTime);
                    }
                    return this.t_StackedImage;
                }
                sw.Restart();

                // A rejected later frame leaves the stack and the frame count untouched.
                if (rejectImage)
                {
                    this.t_Stats.AddRejection();
                    return this.t_StackedImage;
                }

                IImageAlignParameters alignParameters;
                IImageCombinerParameters combineParameters;
                IImageAlignCalculatorIntermediateResults result;
                // With the aligner off, NoMovement is used. The stack serves as the reference, and
                // the stars already extracted from the new frame are passed in.
                bool aligned = (this.t_Settings.UseImageAligner.Value ? this.t_AlignCalculator : ImageAlignCalculator.NoMovement).Calculate(
                    this.t_StackedImage, 
                    this.t_Image, out alignParameters, out result, null, stars);
                
                if (aligned)
                {
                    // The count is committed only here, after alignment succeeded and just before
                    // the frame is combined.
                    App.TimeAction(IxsalinImagePerformanceSections.StackingThread_AddImage, delegate()
                    {
                        combineParameters = new ImageCombinerParameters(iImage, this.t_Image.Details.Width, this.t_Image.Details.Height, this.t_Settings.PixelCombineType.Value, this.t_Settings.ImageCombineFailType.Value);
                        this.t_iImage = iImage;
                        this.Thread_AddImage(this.t_Image, alignParameters, combineParameters);
                    });
                }
                else
                {
                    // A frame that can't be aligned either restarts the stack, when AutoResetStack
                    // is on, or is counted as not stacked.
                    if (this.t_Settings.AutoResetStack.Value)
                    {
                        this.Thread_AddFirstImage(this.t_Image);
                    }
                    else
                    {
                        this.t_Stats.AddNotStacked();
                        return this.t_StackedImage;
                    }
                }

                // Reached after a combine or an auto reset. After a reset this makes the new frame
                // the only one in the stats.
                this.t_Stats.Update(this.t_Image.Details.ExposureTime);

                sw.Restart();

                return this.t_StackedImage;
            }

            /// <summary>
            /// Decides whether a frame must start a new stack instead of joining the current one.
            /// That happens when stacking is off, nothing is stacked, the stack is saturated, or
            /// the frame's type or details don't match the stack's.
            /// </summary>
            private bool Thread_IsFirst(IImage image)
            {
                if (!t_Settings.StackImage.Value)
                {
                    return true;
                }
                if (this.t_iImage == 0)
                {
                    return true;
                }
                IImage stackedImage = t_StackedImage;
                if (stackedImage == null)
                {
                    return true;
                }
                if (stackedImage.IsSaturated)
                {
                    return true;
                }
                if (t_StackedImage.Type != image.Type)
                {
                    return true;
                }
                if (!stackedImage.Details.IsTheSameAs(image.Details))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Resets first, then sets the count to 1, so Thread_AddImage sets remove to disabled
            /// and reset to enabled. Null align and combine parameters are passed because the reset
            /// stack copies the frame in as its seed.
            /// </summary>
            private IImage Thread_AddFirstImage(IImage image)
            {
                Thread_ResetStacking();
                this.t_iImage = 1;
                return this.Thread_AddImage(image, null, null);
            }

            /// <summary>
            /// Pushes the frame into the stack for its type and keeps the previous stacked image
            /// for a one-step undo. It then refreshes the can-remove and can-reset flags from
            /// t_iImage. A frame whose type or interface doesn't match changes nothing but those
            /// flags.
            /// </summary>
            private IImage Thread_AddImage(IImage image, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
            {
                switch (image.Type)
                {
                    case ImageType.Mono:
                        var monoImage = image as IMonoImage;
                        if (monoImage != null)
                        {
                            this.t_StackedImage = this.t_ImageStack.UpdateMono(monoImage, alignParameters, combineParameters);
                            this.t_PrevImage = this.t_ImageStack.CreatePrevMono();
                        }
                        break;
                    case ImageType.Colour:
                        var colourImage = image as IColourImage;
                        if (colourImage != null)
                        {
                            this.t_StackedImage = this.t_ImageStack.UpdateColour(colourImage, alignParameters, combineParameters);
                            this.t_PrevImage = this.t_ImageStack.CreatePrevColour();
                        }
                        break;
                }


                canRemoveImage.Value = this.t_iImage > 1;
                canResetStacking.Value = this.t_iImage > 0;
                return this.t_StackedImage;
            }

            /// <summary>
            /// Only the FWHM threshold decides rejection, and only when RejectFWHM is on. The test
            /// is strict: with a level of 4.0, an FWHM of 4.0 is kept and 4.5 is rejected.
            /// </summary>
            private bool Thread_IsImageRejected(ImageQuality quality, double fwhm)
            {
                if (!t_Settings.RejectFWHM.Value)
                {
                    return false;
                }
                return fwhm > t_Settings.FWHMRejectionLevel.Value.Value;
            }

            /// <summary>
            /// t_StackedImage is left in place. The t_iImage of 0 is what makes Thread_IsFirst
            /// start a fresh stack with the next frame.
            /// </summary>
            private void Thread_ResetStacking()
            {
                t_iImage = 0;
                t_Stats.Reset();
                t_ImageStack.Reset();
                this.canRemoveImage.Value = false;
                this.canResetStacking.Value = false;
            }

            /// <summary>
            /// Steps back one frame. The previous stacked image comes back, its exposure time
            /// leaves the stats, and the pixel stacks roll back. canRemoveImage stays false until
            /// the next add, so only one step can be undone.
            /// </summary>
            private void Thread_RemoveImage()
            {
                this.t_StackedImage = t_PrevImage;
                this.outStackedImage.Set(t_StackedImage);
                this.canRemoveImage.Value = false;
                this.t_iImage--;
                this.t_Stats.Remove(t_PrevImage.Details.ExposureTime);
                t_ImageStack.RemoveImage();
                SetStackedImage(t_StackedImage);
            }

            /// <summary>
            /// Publishes the image, stats and FWHM monitor together under outPadlock, so
            /// GetResults, which reads under the same lock, never sees a mix of two passes.
            /// </summary>
            private void SetStackedImage(IImage image)
            {
                lock (this.outPadlock)
                {
                    this.outStackedImage.Set(image);
                    this.outStats.Set(t_Stats);
                    this.outFWHMMonitor.CopyFrom(t_FWHMMonitor);
                }
            }
            #endregion

            #region Out

            /// <summary>
            /// Copies the published results into the caller's objects only when the transfer
            /// reports that a value was retrieved. The garbage collection runs after the lock is
            /// released.
            /// </summary>
            public void GetResults(ISetableSmartHandler<IImage> stackedImage, ImageStackingStatsBasic stats, FWHMMonitor fwhmMonitor)
            {
                bool retrieved = false;
                lock (this.outPadlock)
                {
                    IImage value = this.outStackedImage.Get(out retrieved);
                    if (retrieved)
                    {
                        stackedImage.Value = value;
                        stats.Set(this.outStats);
                        fwhmMonitor.CopyFrom(this.outFWHMMonitor);
                    }
                }
                if (retrieved)
                {
                    // Garbage collect...in time for that...
                    GC.Collect();
                }
            }

            public ISmartAction RemoveImage { get; private set; }

            public ISmartAction ResetStacking { get; private set; }

            /// <summary>
            /// Unlike the outer class, these return the thread's live objects rather than the
            /// published copies.
            /// </summary>
            public IImageStackingStats Stats { get { return t_Stats; } }

            public IFWHMMonitor FWHMMonitor { get { return t_FWHMMonitor; } }

            public ISmartHandler<bool> CanAddImage { get { return this.canAddImage; }  }

            public ISmartHandler<bool> IsProcessing { get { return this.isProcessing; } }

            #endregion
        }

        #endregion

        #region Data

        private AstroImageStackerThread astroImageThread;
        /// <summary>
        /// Caller-side copies that Cycle fills from the thread's published results.
        /// </summary>
        private SmartHandler<IImage> stackedImage;
        private ImageStackingStatsBasic stats;
        private FWHMMonitor fwhmMonitor;
        #endregion

        #region Constructor

        /// <summary>
        /// AddChild registers the worker with this object, and AddRepeat schedules Cycle to poll
        /// for new results.
        /// </summary>
        public AstroImageStacker2(ITimingHelper timing, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
            : base(timing)
        {
            this.stackedImage = new SmartHandler<IImage>();
            this.astroImageThread = this.AddChild(new AstroImageStackerThread(timing, memoryMappedFileFactory));
            this.stats = new ImageStackingStatsBasic();
            this.fwhmMonitor = new FWHMMonitor();

            this.AddRepeat(Cycle, "AstroImageStacker2-Cycle");
        }
        #endregion

        #region Thread

        private void Cycle()
        {
            this.astroImageThread.GetResults(this.stackedImage, this.stats, this.fwhmMonitor);
        }
        #endregion

        #region IAstroImageStacker implementation

        /// <summary>
        /// Passes this object as the settings, since the class itself holds the stacking settings;
        /// the thread copies them along with the frame.
        /// </summary>
        public void Update(IRawImage image)
        {
            this.astroImageThread.Update(image, this);
        }

        public ISmartAction RemoveImage { get { return this.astroImageThread.RemoveImage; } }

        public ISmartAction ResetStacking { get { return this.astroImageThread.ResetStacking; } }

        public ISmartHandler<IImage> StackedImage { get { return this.stackedImage; } }

        public IImageStackingStats Stats { get { return this.stats; } }

        public IFWHMMonitor FWHMMonitor { get { return this.fwhmMonitor; } }

        public ISmartHandler<bool> CanAddImage { get { return this.astroImageThread.CanAddImage; } }

        public ISmartHandler<bool> IsProcessing { get { return this.astroImageThread.IsProcessing; } }
        #endregion
    }
}
