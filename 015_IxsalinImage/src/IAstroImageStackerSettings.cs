namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Stacker settings
    /// </summary>
    public interface IAstroImageStackerSettings
    {
        /// <summary>
        /// Toggles image stacker on or off
        /// </summary>
        ISetableSmartHandler<bool> UseImageStacker { get; }

        /// <summary>
        /// Stack infinite
        /// </summary>
        ISetableSmartHandler<bool> InfiniteStacking { get; }

        /// <summary>
        /// Sets the stack limit
        /// </summary>
        ISetableSmartHandler<int> StackLimit { get; }

        /// <summary>
        /// Add quality to FWHM
        /// </summary>
        ISetableSmartHandler<bool> AddQToFWHM { get; }

        /// <summary>
        /// Reject based upon FWHM
        /// </summary>
        ISetableSmartHandler<bool> RejectFWHM { get; }

        /// <summary>
        /// The FWHM rejection level
        /// </summary>
        ISetableSmartHandler<double> FWHMRejectionLevel { get; }

        /// <summary>
        /// Automatically resets the stack if dimensions etc change
        /// </summary>
        ISetableSmartHandler<bool> AutoResetStack { get; }

        /// <summary>
        /// Uses an image aligner
        /// </summary>
        ISetableSmartHandler<bool> UseImageAligner { get; }

        /// <summary>
        /// Debayer mode
        /// </summary>
        ISetableSmartHandler<DebayerMode> DebayerMode { get; }

        /// <summary>
        /// The pixel combine type
        /// </summary>
        ISetableSmartHandler<PixelCombineType> PixelCombineType { get; }

        /// <summary>
        /// How images should fail!
        /// </summary>
        ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; }
    }
}
