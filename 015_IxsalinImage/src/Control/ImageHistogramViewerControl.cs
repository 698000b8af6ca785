using System;

using Ixsalin.Core;


namespace Ixsalin.Image.Control
{
    /// <summary>
    /// A manager class for working with an Image Histogram.
    /// </summary>
    public class ImageHistogramViewerControl : BaseListener, IImageHistogramViewerControl
    {
        #region variables

        private SmartHandler<ImageHistogramViewerMode> mode;

        private SmartHandler<bool> hasColourImage;

        private SmartRangeDoubleHolder offset;
        private SmartRangeDoubleHolder stretch;

        private IColourBalance colourBalance;
        private bool ignoreZero;
        private bool useHistogramMargin;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an ImageHistogramViewerControl using the specified IImageFilter.
        /// </summary>
        /// <param name="imageFilter">An ImageFilter</param>
        public ImageHistogramViewerControl(IImageFilter imageFilter)
        {
            colourBalance = imageFilter.Filters.ColourBalance;
            ignoreZero = false;
            useHistogramMargin = true;

            mode = new SmartHandler<ImageHistogramViewerMode>(ImageHistogramViewerMode.BlackWhite);

            hasColourImage = new SmartHandler<bool>(false);

            offset = new SmartRangeDoubleHolder();
            stretch = new SmartRangeDoubleHolder();

            AddListen(mode, () => { SetMode(mode.Value); }, false);

            AddListen(imageFilter.PreFilterImage, OnImageProcessorPreImageUpdated);
        }

        #endregion

        #region logic

        private void SetMode(ImageHistogramViewerMode value)
        {
            mode.Value = value;

            //update colour values for the given controls
            switch (mode.Value)
            {

                case ImageHistogramViewerMode.Red:

                    offset.SetFrom(colourBalance.RedOffset);
                    stretch.SetFrom(colourBalance.RedStretch);

                    break;

                case ImageHistogramViewerMode.Blue:

                    offset.SetFrom(colourBalance.BlueOffset);
                    stretch.SetFrom(colourBalance.BlueStretch);

                    break;

                case ImageHistogramViewerMode.Green:

                    offset.SetFrom(colourBalance.GreenOffset);
                    stretch.SetFrom(colourBalance.GreenStretch);

                    break;

                default:
                    offset.Clear();
                    stretch.Clear();

                    break;
            }
        }

        private void OnImageProcessorPreImageUpdated(IPreFilteredImage image)
        {
            var colour = (image.Image != null) 
                && image.Image.Type == ImageType.Colour;

            if (!colour)
            {
                SetMode(ImageHistogramViewerMode.BlackWhite);
            }

            hasColourImage.Value = colour;
        }

        #endregion

        #region IImageHistogramViewerControl Members


        /// <summary>
        /// Gets the ImageHistogramViewerMode handler.
        /// </summary>
        public ISetableSmartHandler<ImageHistogramViewerMode> Mode
        {
            get { return mode; }
        }

        /// <summary>
        /// Gets if the histogram viewer has a colour image to use.
        /// </summary>
        public ISmartHandler<bool> HasColourImage
        {
            get { return hasColourImage; }
        }

        /// <summary>
        /// Gets the offset of the view range.
        /// </summary>
        public ISmartRangeDouble Offset
        {
            get { return offset; }
        }

        /// <summary>
        /// Gets the stretch of the view range.
        /// </summary>
        public ISmartRangeDouble Stretch
        {
            get { return stretch; }
        }

        /// <summary>
        /// Gets or sets if to ignore the first bin or not.
        /// </summary>
        public bool IgnoreZero
        {
            get
            {
                return ignoreZero;
            }
            set
            {
                ignoreZero = value;
            }
        }

        /// <summary>
        /// Gets or sets if to use the histogram margin.
        /// </summary>
        public bool UseHistogramMargin
        {
            get
            {
                return useHistogramMargin;
            }
            set
            {
                useHistogramMargin = value;
            }
        }
        #endregion
    }
}
