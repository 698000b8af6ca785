using System;
using Ixsalin.Core;

namespace Ixsalin.Image.Control
{
    public interface IImageHistogramViewerControl
    {
        ISetableSmartHandler<ImageHistogramViewerMode> Mode { get; }
        ISmartHandler<Boolean> HasColourImage { get; }
        Boolean IgnoreZero { get; set; }
        Boolean UseHistogramMargin { get; set; }
        ISmartRangeDouble Offset { get; }
        ISmartRangeDouble Stretch { get; }
    }

    public enum ImageHistogramViewerMode
    {
        BlackWhite,
        Red,
        Green,
        Blue
    }
}
