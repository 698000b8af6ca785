using Ixsalin.Core;
using Ixsalin.Image;
using A = Ixsalin.CoreNET.Internal;

namespace Ixsalin.Controls
{
	/// <summary>
	/// View-Model for <see cref="IImageHistogramViewerControl"/>.
	/// </summary>
	public class ImageHistogramVM : VMBase
	{
	    private A.__nb61b1ab67e2d51ef6081ca93 imageFilter;

	    private IImageHistogramViewerControl imageHistogramControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageHistogramVM"/> class.
        /// </summary>
        /// <param name="imageFilter">The image filter.</param>
        public ImageHistogramVM(A.__nb61b1ab67e2d51ef6081ca93 imageFilter)
            : base((ITimingHelper)null)
        {
            this.imageFilter = imageFilter;

            imageHistogramControl = new ImageHistogramViewerControl(imageFilter);

            base.AddFireChange(imageFilter.__ne707bb0255363ce4af4d59c8, "Image");
        }

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <value>The image.</value>
	    public A.__ncc3b39181a7b3677e834cc35 Image
	    {
	        get
	        {
	            return imageFilter.__ne707bb0255363ce4af4d59c8.Value;
	        }
	    }

        /// <summary>
        /// Gets the pixel stretcher.
        /// </summary>
        /// <value>The pixel stretcher.</value>
	    public A.__n912611417c08af462ff7cc01 PixelStretcher
	    {
	        get
	        {
	            return imageFilter.__n690ba5b8a42559f61d848e99.__n452ba1ddef80246c48be7690;
	        }
	    }

        /// <summary>
        /// Gets the colour balance.
        /// </summary>
        /// <value>The colour balance.</value>
	    public A.__n552efab66e4520373fa17a64 ColourBalance
	    {
	        get
	        {
	            return imageFilter.__n690ba5b8a42559f61d848e99.__ndbc1b4c900ffe48d575b5da5;
	        }
	    }

        /// <summary>
        /// Gets the X axis type.
        /// </summary>
        /// <value>The X axis type.</value>
        public HistogramAxisType XAxisType
        {
            get
            {
                return HistogramAxisType.Linear;
            }
        }

        /// <summary>
        /// Gets the Y axis type.
        /// </summary>
        /// <value>The Y axis type.</value>
        public HistogramAxisType YAxisType
        {
            get
            {
                return HistogramAxisType.Linear;
            }
        }

		/// <summary>
		/// Gets the image histogram.
		/// </summary>
		/// <value>The image histogram.</value>
		public IImageHistogramViewerControl ImageHistogramViewerControl
		{
			get
			{
			    return imageHistogramControl;
			}
		}
	}
}
