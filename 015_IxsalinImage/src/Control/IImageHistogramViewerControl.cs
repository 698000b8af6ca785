using Ixsalin.Core;

namespace Ixsalin.Image.Control
{
    /// <summary>
    /// Represents a manager for the Image Histogram Viewer Control.
    /// </summary>
    public interface IImageHistogramViewerControl : ISimpleUpdatableWithListen
    {
        /// <summary>
        /// Gets the ImageHistogramViewerMode handler.
        /// </summary>
        ISetableSmartHandler<ImageHistogramViewerMode> Mode { get; }

        /// <summary>
        /// Gets if the histogram viewer has a colour image to use.
        /// </summary>
        ISmartHandler<bool> HasColourImage { get; }

        /// <summary>
        /// Gets the offset of the view range.
        /// </summary>
        ISmartRangeDouble Offset { get; }

        /// <summary>
        /// Gets the stretch of the view range.
        /// </summary>
        ISmartRangeDouble Stretch { get; }

        /// <summary>
        /// Gets or sets if to ignore the first bin or not.
        /// </summary>
        bool IgnoreZero { get; set; }

        /// <summary>
        /// Gets or sets if to use the histogram margin.
        /// </summary>
        bool UseHistogramMargin { get; set; }
    }
}
