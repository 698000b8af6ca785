using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents a image stacker src that is used.
    /// </summary>
    public interface IAstroImageStacker : IAstroImageStackerSettingsDetails
    {
        /// <summary>
        /// Gets the action to remove the most recent image from the stacking process.
        /// </summary>
        ISmartAction RemoveImage { get; }

        /// <summary>
        /// Gets the action to reset the stacking process.
        /// </summary>
        ISmartAction ResetStacking { get; }

        /// <summary>
        /// Gets the resultant stacked image.
        /// </summary>
        ISmartHandler<IImage> StackedImage { get; }

        /// <summary>
        /// Gets the stats of the stack.
        /// </summary>
        IImageStackingStats Stats { get; }

        /// <summary>
        /// Gets the FWHM monitor.
        /// </summary>
        IFWHMMonitor FWHMMonitor { get; }

        /// <summary>
        /// Gets a value indicating if astro image stacker is processing.
        /// </summary>
        ISmartHandler<bool> IsProcessing { get; }

        /// <summary>
        /// Gets a value indicating if the src can add
        /// the given image.
        /// </summary>
        ISmartHandler<bool> CanAddImage { get; }
    }

    /// <summary>
    /// Represents settings for the astro image stacker.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IAstroImageStackerSettingsDetails
    {
        /// <summary>
        /// Gets a value indicating if the image src can
        /// stack the images.
        /// </summary>
        ISetableSmartHandler<bool> StackImage { get; }

        /// <summary>
        /// Gets a value indicating if to keep on stacking with no limit.
        /// </summary>
        ISetableSmartHandler<bool> InfiniteStacking { get; }

        /// <summary>
        /// Gets the limit for the image src.
        /// </summary>
        ISmartRangeInt StackLimit { get; }

        /// <summary>
        /// Gets a value indicating if to add the Quick Star FWHM
        /// value into this FWHM calculation.
        /// </summary>
        ISetableSmartHandler<bool> AddQToFWHM { get; }

        /// <summary>
        /// Gets a value indicating if to reject based upon the FWHM range.
        /// </summary>
        ISetableSmartHandler<bool> RejectFWHM { get; }

        /// <summary>
        /// Gets the FWHM rejection level.
        /// </summary>
        ISmartRangeDouble FWHMRejectionLevel { get; }

        /// <summary>
        /// Gets a value indicating if to automatically reset on FWHM rejection level reached.
        /// </summary>
        ISetableSmartHandler<bool> AutoResetStack { get; }

        /// <summary>
        /// Gets a value indicating if to use the image aligner.
        /// </summary>
        ISetableSmartHandler<bool> UseImageAligner { get; }

        /// <summary>
        /// Gets the debayer mode to use.
        /// </summary>
        ISetableSmartHandler<DebayerMode> DebayerMode { get; }

        /// <summary>
        /// Gets the pixel combine type.
        /// </summary>
        ISetableSmartHandler<PixelCombineType> PixelCombineType { get; }

        /// <summary>
        /// Gets the image combine failure type.
        /// </summary>
        ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; }
    }
}
