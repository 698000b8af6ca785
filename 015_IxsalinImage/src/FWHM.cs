namespace Ixsalin.Image
{
    /// <summary>
    /// Class that stores a FWHM.
    /// </summary>
    public class FWHM : IFWHM
    {
        private static IFWHM empty = new FWHM(0, 0, 0, 0, 0);

        /// <summary>
        /// Gets the <see cref="FWHM"/> value. See <see cref="IFWHM"/> for the definition of <see cref="IFWHM"/>.
        /// </summary>
        public static IFWHM Empty { get { return empty; } }

        /// <summary>
        /// Initialises a new instance of the <see cref="FWHM"/> class.
        /// </summary>
        /// <param name="low">The low value of FWHM.</param>
        /// <param name="halfLow">The value that has half of low light value of FWHM.</param>
        /// <param name="middle">The middle (or peak) point of FWHM.</param>
        /// <param name="halfHigh">The value that has half of high light value of FWHM.</param>
        /// <param name="high">The high value of FWHM.</param>
        public FWHM(double low, double halfLow, double middle, double halfHigh, double high) 
        {
            Low = low;
            HalfLow = halfLow;
            Middle = middle;
            HalfHigh = halfHigh;
            High = high;
        }

        /// <summary>
        /// Gets the low value of FWHM.
        /// </summary>
        public double Low { get; private set; }

        /// <summary>
        /// Gets the value that has half of low light value of FWHM.
        /// </summary>
        public double HalfLow { get; private set; }

        /// <summary>
        /// Gets the middle (or peak) point of FWHM.
        /// </summary>
        public double Middle { get; private set; }

        /// <summary>
        /// Gets the value that has half of high light value of FWHM.
        /// </summary>
        public double HalfHigh { get; private set; }

        /// <summary>
        /// Gets the high value of FWHM.
        /// </summary>
        public double High { get; private set; }
    }
}
