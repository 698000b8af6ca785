/*
 * Holds the image stacking session state and its settings, plus the user-facing stacking settings
 * that map onto a stacking settings object. StackingController is a single static instance; its
 * constructor assigns defaults and then calls Reset. Its current stack, stack count, frame queue
 * and rejections can only be read from outside. ImageStackingSettings forwards each setter to an
 * IStackingSettings object and then calls NotifyChanged. ImageStackingSettingsDetails holds plain
 * default values, and a static list of FWHM rejection levels is built once.
 */
using System;
using System.Linq;
using System.Diagnostics.Contracts;
using App.Imaging;
using Ixsalin.Core;

namespace App.Imaging
{
    public partial class StackingController : IStackingSession, IStackingSettings
    {
        private bool stackImage;

        private bool autoStacking;

        private int minimumFrames;

        private PixelCombineType pixelCombine;

        private ImageCombineFailType failureMode;

        private IItemList<IFrameStatistics> frameQueue;

        private int stackCount;

        private IImage currentStack;

        private bool autoReject;

        private IAligner aligner;

        private IImageCombiner combiner;

        private IBlockReader blockReader;

        private HotPixelSource hotPixels;

        private FrameStats stackOptions;

        private bool autoRejectImages;

        private double rejectionThreshold;

        private bool rejectFwhm;

        private bool reuseAlignment;

        private Parameters parameters;

        private IFrameGroups rejections;

        private ExposureStatistics statistics;

        private bool isBusy;

        private IImage referenceImage;

        private TimeSpan elapsed;

        public StackingController(IAligner aligner, IImageCombiner combiner)
        {
            this.aligner = aligner;

            this.combiner = combiner;

            this.stackImage = false;

            this.autoStacking = true;

            this.minimumFrames = 1;

            // SigmaThrow is the default combine mode, matching the default in
            // ImageStackingSettingsDetails.
            this.pixelCombine = PixelCombineType.SigmaThrow;

            this.failureMode = ImageCombineFailType.KeepNewer;

            this.blockReader = AlignmentDefaults.BlockReader;

            this.hotPixels = new HotPixelSource();

            this.stackOptions = new FrameStats();

            this.autoRejectImages = false;

            // The threshold starts at 10.0, with RejectFwhm and AutoReject on but AutoRejectImages
            // off.
            this.rejectionThreshold = 10.0;

            this.rejectFwhm = true;

            this.autoReject = true;

            this.reuseAlignment = false;

            this.parameters = new Parameters();

            // The Parameters object starts with Value set to 100.0.
            this.parameters.Value = 100.0;

            this.statistics = new ExposureStatistics();

            this.isBusy = false;

            // Reset is called last, so it runs after the aligner, the combiner and every default
            // above have been assigned.
            this.Reset();
        }

        /// <summary>
        /// Created during type initialisation, with an AlignerPipeline over the default aligners
        /// and BlankStackOutput.Instance as the combiner; Instance always returns this one object.
        /// </summary>
        private static StackingController instance = new StackingController(new AlignerPipeline(AlignmentDefaults.Aligners), BlankStackOutput.Instance);

        public static IStackingSession Instance
        {
            get
            {
                return StackingController.instance;
            }
        }

        public event EventHandler StateChanged;

        public event EventHandler ProgressChanged;

        /// <summary>
        /// True only once currentStack is non-null.
        /// </summary>
        public bool HasCurrentStack
        {
            get
            {
                return this.currentStack != null;
            }
        }

        public IImage CurrentStack
        {
            get
            {
                return this.currentStack;
            }
        }

        public int StackCount
        {
            get
            {
                return this.stackCount;
            }
        }

        public bool StackImage
        {
            get
            {
                return this.stackImage;
            }
            set
            {
                // Passes OnSettingChanged to DefaultAction.SetProperty as a callback. StackImage,
                // AutoStacking, MinimumFrames, PixelCombine2 and FailureMode are all set this way.
                DefaultAction.SetProperty(ref this.stackImage, value, this.OnSettingChanged);
            }
        }

        public bool AutoStacking
        {
            get
            {
                return this.autoStacking;
            }
            set
            {
                DefaultAction.SetProperty(ref this.autoStacking, value, this.OnSettingChanged);
            }
        }

        public int MinimumFrames
        {
            get
            {
                return this.minimumFrames;
            }
            set
            {
                DefaultAction.SetProperty(ref this.minimumFrames, value, this.OnSettingChanged);
            }
        }

        public PixelCombineType PixelCombine2
        {
            get
            {
                return this.pixelCombine;
            }
            set
            {
                DefaultAction.SetProperty(ref this.pixelCombine, value, this.OnSettingChanged);
            }
        }

        public ImageCombineFailType FailureMode
        {
            get
            {
                return this.failureMode;
            }
            set
            {
                DefaultAction.SetProperty(ref this.failureMode, value, this.OnSettingChanged);
            }
        }

        public bool AutoRejectImages
        {
            get
            {
                return this.autoRejectImages;
            }
            set
            {
                // Unlike the five settings above, this setter and the next four assign the field
                // directly and pass nothing to OnSettingChanged.
                this.autoRejectImages = value;
            }
        }

        public double RejectionThreshold
        {
            get
            {
                return this.rejectionThreshold;
            }
            set
            {
                this.rejectionThreshold = value;
            }
        }

        public bool RejectFwhm
        {
            get
            {
                return this.rejectFwhm;
            }
            set
            {
                this.rejectFwhm = value;
            }
        }

        public bool AutoReject
        {
            get
            {
                return this.autoReject;
            }
            set
            {
                this.autoReject = value;
            }
        }

        public bool ReuseAlignment
        {
            get
            {
                return this.reuseAlignment;
            }
            set
            {
                this.reuseAlignment = value;
            }
        }

        /// <summary>
        /// Exposes the ExposureStatistics built in the constructor through the IAlignmentStatus
        /// interface.
        /// </summary>
        public IAlignmentStatus Statistics
        {
            get
            {
                return this.statistics;
            }
        }

        public IFrameGroups Rejections
        {
            get
            {
                return this.rejections;
            }
        }

        public IItemList<IFrameStatistics> FrameQueue
        {
            get
            {
                return this.frameQueue;
            }
        }

        public IExposureInfo StackOptions
        {
            get
            {
                return this.stackOptions;
            }
        }

        public bool IsBusy2
        {
            get
            {
                return this.isBusy;
            }
        }
    }
}

namespace Ixsalin.Core
{
    public class ImageStackingSettings : SettingsBase<IImageStackingSettingsDetails>, IImageStackingSettings
    {
        #region Constants

        /// <summary>
        /// A constant cap of 10, while ImageStackingSettingsDetails starts its own stack limit at
        /// 5.0.
        /// </summary>
        public const int StackLimitMaxDefault = 10;

        #endregion

        #region Privates

        /// <summary>
        /// Builds the FWHM rejection levels once for the type. The first loop counts tenths as k =
        /// Round(10 × position) and stores 0.1 × k, so the drift from adding 0.1 again and again
        /// never reaches the stored values. k runs from 1 to 99, giving 0.1 to 9.9, and the loop
        /// stops when k reaches 100. The second loop adds 10.0 to 19.5 in steps of 0.5, which are
        /// exact in binary, for 119 values in all.
        /// </summary>
        static ImageStackingSettings()
        {
            ExtendedList<double> values = new ExtendedList<double>();

            for (var position = 0.1; GaussianMath.Round(10.0 * position) < 100.0; position += 0.1)
            {
                double locPosition = values.Append(0.1 * GaussianMath.Round(10.0 * position));
            }

            for (var position = 10.0; position < 20.0; position += 0.5)
            {
                double locPosition = values.Append(position);
            }

            FWHMRejectionValues = values;
        }

        /// <summary>
        /// Delegates to imageStacker.Reset and raises no change notice of its own.
        /// </summary>
        public void ResetStacking()
        {
            this.imageStacker.Reset();
        }

        /// <summary>
        /// Stores the level on imageStacker and notifies; it has no failing path, so it returns
        /// true for any value.
        /// </summary>
        private bool AssertRejection(double value)
        {
            this.imageStacker.FWHMRejectLevel = value;

            this.NotifyChanged();

            return true;
        }

        private static IItemList<double> FWHMRejectionValues;

        private IStackingSettings imageStacker;

        private StackLimitSetting stackLimit;

        private RejectLevelSetting fwhmRejectionLevel;

        #endregion

        #region IImageStackingSettings

        /// <summary>
        /// Backed by imageStacker.AutoStack. Every setter in this region stores the value first and
        /// then calls NotifyChanged, so listeners already see the new value.
        /// </summary>
        public bool StackImage
        {
            get
            {
                return this.imageStacker.AutoStack;
            }
            set
            {
                this.imageStacker.AutoStack = value;

                this.NotifyChanged();
            }
        }

        public bool InfiniteStacking
        {
            get
            {
                return this.imageStacker.ShowHistogram;
            }
            set
            {
                this.imageStacker.ShowHistogram = value;

                this.NotifyChanged();
            }
        }

        public PixelCombineType PixelCombineType
        {
            get
            {
                return this.imageStacker.PixelCombine;
            }
            set
            {
                this.imageStacker.PixelCombine = value;

                this.NotifyChanged();
            }
        }

        public bool RejectFWHM
        {
            get
            {
                return this.imageStacker.UseBlend;
            }
            set
            {
                this.imageStacker.UseBlend = value;

                this.NotifyChanged();
            }
        }

        /// <summary>
        /// StackLimit is exposed twice, here as an IValueSetting and through
        /// IImageStackingSettingsDetails as an IValueHolder, and both return the same stackLimit
        /// object; FWHMRejectLevel follows the same pattern.
        /// </summary>
        public IValueSetting StackLimit
        {
            get
            {
                return this.stackLimit;
            }
        }

        IValueHolder IImageStackingSettingsDetails.StackLimit
        {
            get
            {
                return this.stackLimit;
            }
        }

        public IValueSetting FWHMRejectLevel
        {
            get
            {
                return this.fwhmRejectionLevel;
            }
        }

        IValueHolder IImageStackingSettingsDetails.FWHMRejectLevel
        {
            get
            {
                return this.fwhmRejectionLevel;
            }
        }

        #endregion
    }

    public class ImageStackingSettingsDetails : SettingsDetailsBase<IImageStackingSettingsDetails>, IImageStackingSettingsDetails
    {
        #region Privates

        private NmrSettings stackLimit;

        private NmrSettings rejectionLevel;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are stacking off, infinite stacking off, a stack limit of 5.0, SigmaThrow
        /// combine and a rejection level of 10.0; AutoRejectImages and RejectFWHM stay false.
        /// </summary>
        public ImageStackingSettingsDetails()
        {
            this.StackImage = false;
            this.InfiniteStacking = false;
            this.stackLimit = new NmrSettings(5.0);
            // Fully qualified because the property shares the enum's name.
            this.PixelCombineType = Ixsalin.Core.PixelCombineType.SigmaThrow;

            this.rejectionLevel = new NmrSettings(10.0);
        }

        #endregion

        #region IImageStackingSettings

        public bool StackImage
        {
            get;
            set;
        }

        public bool InfiniteStacking
        {
            get;
            set;
        }

        public IValueHolder StackLimit
        {
            get
            {
                return this.stackLimit;
            }
        }

        public Ixsalin.Core.PixelCombineType PixelCombineType
        {
            get;
            set;
        }

        public bool AutoRejectImages
        {
            get;
            set;
        }

        public bool RejectFWHM
        {
            get;
            set;
        }

        public IValueHolder FWHMRejectLevel
        {
            get
            {
                return this.rejectionLevel;
            }
        }

        #endregion
    }
}
