namespace Ixsalin.Image.VM
{
    using Ixsalin.Core;
    using Ixsalin.Image.Control;
    using System.Linq.Expressions;

    public class ImageHistogramVM : VMBaseCore
    {
        private IImageFilter imageFilter;
        private ImageHistogramViewerControl imageHistogramControl;

        public ImageHistogramVM(IImageFilter imageFilter)
            : base(null)
        {
            this.imageFilter = imageFilter;

            this.imageHistogramControl = new ImageHistogramViewerControl(imageFilter);

            // here we set our event handlers so that changes in live stacking
            // images etc can be represented on the UI
            base.AddFireChange(imageFilter.PreFilter, "Image");
        }

        /// <summary>
        /// Exposes the image. Stretching value etc are all accessible via here
        /// </summary>
        public IImage Image
        {
            // Null until a pre-filter image exists.
            get { return imageFilter.PreFilter.Value; }
        }

        /// <summary>
        /// The pixel stretcher. Sets the min/max values for our image.
        /// </summary>
        public IPixelStretcher PixelStretcher
        {
            get { return imageFilter.Filters.PixelStretcher; }
        }

        /// <summary>
        /// Access to the colour balance of the image. The red/blue values.
        /// </summary>
        public IColourBalance ColourBalance
        {
            get { return imageFilter.Filters.ColourBalance; }
        }

        /// <summary>
        /// The Xaxis type (Log or linear)
        /// </summary>
        public HistogramAxisType XAxisType
        {
            // Both axes are always logarithmic; there is no linear setting.
            get { return HistogramAxisType.Log; }
        }

        /// <summary>
        /// The Yaxis type (Log or linear)
        /// </summary>
        public HistogramAxisType YAxisType
        {
            get { return HistogramAxisType.Log; }
        }

        /// <summary>
        /// A UI control showing the image histogram and properties as adjustable sliders
        /// </summary>
        public IImageHistogramViewerControl ImageHistogramViewerControl
        {
            get { return imageHistogramControl; }
        }
    }
}
