/*
 * Runs image filtering on a worker thread and turns each result into a displayable bitmap. Update
 * sends a new image with the current filter settings to the thread, and a change to any listened
 * filter setting sends the settings alone, so the last image is filtered again. The thread waits
 * for a signal, filters into a memory-mapped byte buffer and commits. A repeating task calls
 * Cycle, which fires committed results to OnFilteredImage, where BitmapManager converts the bytes.
 * The hasNewImage flag is the state shared between Update and OnFilterChanged.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class ImageFilter : BaseTimeListener, IImageFilterUpdator, IImageFilter
    {
        #region Inner Classes

        /// <summary>
        /// Worker whose data manager holds both the pending input and the committed output; the Set
        /// overloads store input and wake the loop, and Cycle publishes results.
        /// </summary>
        private class ImageFilterThread : IxsalinThreadBase
        {
            private ImageFilterThreadDataManager dataManager;
            private ImageFilterPerformer imageFilterPerformer;
            /// <summary>
            /// Creates a new ImageFilterThread
            /// </summary>
            public ImageFilterThread(ITimingHelper timingHelper, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
                : base("ImageFilterThread")
            {
                this.dataManager = new ImageFilterThreadDataManager(memoryMappedFileFactory);

                // CreateBytes mode writes display bytes into a memory-mapped buffer instead of
                // building image objects.
                this.imageFilterPerformer = new ImageFilterPerformer(ImageFilterPerformerMode.CreateBytes, memoryMappedFileFactory, false);

                // The loop starts as soon as the object exists and blocks until the first Set.
                base.Start(this.Thread_Main);
            }

            public void Set(IImage image, IImageFiltersEditor filters)
            {
                this.dataManager.Set(image, filters);
                // The data is stored before the signal, so the woken loop reads it.
                base.ARESet();
            }

            /// <summary>
            /// Replaces only the filter settings and keeps the image already stored, so that image
            /// is filtered again.
            /// </summary>
            public void Set(IImageFiltersEditor filters)
            {
                this.dataManager.Set(filters);
                base.ARESet();
            }

            private void Thread_Main()
            {
                while (true)
                {
                    // Blocks until a Set call signals; a wake while IsRunning is false ends the
                    // thread instead of filtering.
                    base.AREWaitOne();
                    if (!base.IsRunning)
                    {
                        return;
                    }

                    Performance.App.TimeAction(IxsalinImagePerformanceSections.CreateResult, () =>
                    {
                        IImageFilterThreadData data = null;
                        FilterInfo filterInfo = null;
                        Performance.App.TimeAction(IxsalinImagePerformanceSections.CreatFilterInfo, () =>
                        {
                            // GetEdit hands out the data for this pass, and the filter writes
                            // straight into its FilteredImage.FilterBytes; the Commit below makes
                            // that output available to Cycle.
                            data = this.dataManager.GetEdit();
                            filterInfo = new FilterInfo(data.PreImage.Image, data.FilterDetails, data.PreImageIsNew);
                        });

                        Performance.App.TimeFunction(IxsalinImagePerformanceSections.FilterImage, this.imageFilterPerformer.FilterImage, filterInfo, data.FilteredImage.FilterBytes);

                        Performance.App.TimeAction(IxsalinImagePerformanceSections.CommitFilteredImage, () =>
                        {
                            this.dataManager.Commit();
                        });
                    });
                }
            }

            /// <summary>
            /// Called from the repeating task registered in the ImageFilter constructor; firing the
            /// data manager delivers committed output to the FilteredImage and PreFilterImage
            /// listeners.
            /// </summary>
            public void Cycle()
            {
                this.dataManager.Fire();
            }

            public ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get { return this.dataManager.PreImage;}}

            public ISmartFireAndForget<IFilteredImage> FilteredImage { get { return this.dataManager.FilteredImage; } }
        }

        #endregion

        private SmartHandler<IIxsalinBitmap> bitmap;
        private IImageFiltersEditor imageFilters;
        private ImageFilterThread filterThread;
        private BitmapManager bitmapManager;
        /// <summary>
        /// True only while Update runs, so that change events raised by Update's own setting
        /// changes do not queue a separate settings-only pass.
        /// </summary>
        private Boolean hasNewImage;

        #region Constructors

        /// <summary>
        /// Creates a new ImageFilter
        /// </summary>
        public ImageFilter(ITimingHelper timingHelper, IOSHelperImage osHelper, IImageFiltersEditor imageFilters = null, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null, BitmapType bitmapType = BitmapType.WritableBitmap)
            : base(timingHelper)
        {
            // The thread must exist before the default ImageFilters is built, because the colour
            // balance takes the thread's PreFilterImage stream.
            this.filterThread = base.AddChild(new ImageFilterThread(timingHelper, memoryMappedFileFactory));

            this.imageFilters = imageFilters ?? new ImageFilters(this.filterThread.PreFilterImage);
            this.hasNewImage = false;
            this.bitmap = new SmartHandler<IIxsalinBitmap>();

            this.bitmapManager = new BitmapManager(bitmapType, memoryMappedFileFactory, osHelper);

            // A change to colour balance, saturation, stretch values, display mode or display size
            // queues another pass on the current image with the new settings.
            base.AddListen(this.imageFilters.ColourBalance, this.OnFilterChanged);
            base.AddListen(this.imageFilters.Saturation, this.OnFilterChanged);
            base.AddListen(this.imageFilters.PixelStretcher.ValuesUpdated, i => { this.OnFilterChanged(); });
            base.AddListen(this.imageFilters.DisplayInfo.UseDisplayInfo, this.OnFilterChanged);
            base.AddListen(this.imageFilters.DisplayInfo.DisplaySize, this.OnFilterChanged);

            base.AddListen(this.filterThread.FilteredImage, this.OnFilteredImage);

            // Created before its listener is added, so the handler never meets a null field.
            this.preFilter = new SmartHandler<IImage>(null);
            base.AddListen(this.filterThread.PreFilterImage, p => { this.preFilter.Value = p.Image; });

            // Without this repeating task the thread's committed results would never reach
            // OnFilteredImage or PreFilter.
            base.AddRepeat(() => { this.filterThread.Cycle(); }, "ImageFilter-Cycle");
        }

        #endregion

        private SmartHandler<IImage> preFilter;

        /// <summary>
        /// The latest image given to the filter.
        /// </summary>
        public ISmartHandler<IImage> PreFilter { get { return this.preFilter; } }

        #region IImageFilterUpdator Members

        public void Update(IImage image)
        {
            // Set before the stretcher and colour balance are updated from the new image. If those
            // updates raise the listened change events, OnFilterChanged returns early, and the
            // single Set below sends the image with both changes.
            this.hasNewImage = true;
            Performance.App.TimeAction(IxsalinImagePerformanceSections.GenerateFilterItemsStretch, () =>
                {
                    // Auto-range values and colour balance are taken from the incoming image
                    // before the settings are sent, so the first pass on a new image already uses
                    // them.
                    this.imageFilters.PixelStretcher.SetAutoRangeValues(image);
                });

            Performance.App.TimeAction(IxsalinImagePerformanceSections.GenerateFilterItemsColourBalance, () =>
                {
                    this.imageFilters.ColourBalance.SetImage(image);
                });

            this.filterThread.Set(image, this.imageFilters);

            this.hasNewImage = false;
        }

        private void OnFilteredImage(IFilteredImage image)
        {
            // Without image details there is nothing to draw, so the bitmap is cleared by
            // assigning Value rather than through SetAndFire.
            if (image.ImageDetails == null)
            {
                Performance.App.TimeAction(IxsalinImagePerformanceSections.CreateBitmapFromMemoryMapped, () =>
                    {
                        this.bitmap.Value = null;
                    });

                return;
            }

            Performance.App.TimeAction(IxsalinImagePerformanceSections.CreateBitmapFromMemoryMapped, () =>
            {
                // BitmapManager builds the bitmap from the filtered bytes, the image type and the
                // output dimensions, which may be reduced; that bitmap is then published.
                this.bitmap.SetAndFire(this.bitmapManager.Update(image.FilterBytes, image.ImageType, image.ImageDetails));
            });
        }

        private void OnFilterChanged()
        {
            // Returns early while Update is running, because Update itself sends the image
            // together with the current settings.
            if (this.hasNewImage)
            {
                return;
            }

            this.filterThread.Set(this.imageFilters);
        }

        public ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get { return this.filterThread.PreFilterImage; } }

        public ISmartHandler<IIxsalinBitmap> Bitmap { get { return this.bitmap; } }

        public IImageFiltersEditor Filters { get { return this.imageFilters; } }

        /// <summary>
        /// Comes from the bitmap manager, which decides whether bitmaps are built through a
        /// memory-mapped file.
        /// </summary>
        public ISetableSmartHandler<bool> UseMemoryMappedFileForBitmap { get { return this.bitmapManager.UseMemoryMappedFile; } }
        #endregion
    }
}
