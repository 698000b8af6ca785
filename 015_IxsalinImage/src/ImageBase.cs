namespace Ixsalin.Image
{
    /// <summary>
    /// Base for all images
    /// </summary>
    public class ImageBase
    {
        /// <summary>
        /// The image histogram margin
        /// </summary>
        public const double ImageHistogramMargin = 0.1;

        private ImageType type;
        protected IImageDetails details;

        /// <summary>Initializes a new instance of the <see cref="ImageBase"/> class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="details">The details.</param>
        public ImageBase(ImageType type, IImageDetails details)
        {
            this.type = type;
            this.details = details;
        }

        /// <summary>
        /// Gets the image type.
        /// </summary>
        /// <value>The type.</value>
        public ImageType Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Gets the details.
        /// </summary>
        /// <value>The details.</value>
        public IImageDetails Details
        {
            get
            {
                return this.details;
            }
        }
    }
}
