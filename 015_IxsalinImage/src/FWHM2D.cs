using Ixsalin.Core;
namespace Ixsalin.Image
{
    /// <summary>
    /// Stores the 2D FWHM values of X and Y.
    /// </summary>
    public class FWHM2D : IFWHM2D
    {
        static IFWHM2D empty = new FWHM2D(FWHM.Empty, FWHM.Empty);

        /// <summary>
        /// Gets the empty <see cref="IFWHM2D"/>. Values are all 0.
        /// </summary>
        public static IFWHM2D Empty { get { return empty; } }

        /// <summary>
        /// Initialises a new instance of the <see cref="FWHM2D"/> class.
        /// </summary>
        /// <param name="vertical">The <see cref="IFWHM"/> of the 2D structure that represents the y value of a star.</param>
        /// <param name="horizontal">The <see cref="IFWHM"/> of the 2D structure that represents the x value of a star.</param>
        public FWHM2D(IFWHM vertical, IFWHM horizontal) 
        {
            Vertical = vertical;
            Horizontal = horizontal;
        }

        /// <summary>
        /// Gets the <see cref="IFWHM"/> of the 2D structure that represents the y value of a star.
        /// </summary>
        public IFWHM Vertical { get; private set; }

        /// <summary>
        /// Gets the <see cref="IFWHM"/> of the 2D structure that represents the x value of a star.
        /// </summary>
        public IFWHM Horizontal { get; private set; }
    }
}
