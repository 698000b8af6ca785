namespace App.Imaging
{
    // See inherited interface documentation
    public class PixelSample : IPixelPoint
    {
        // See inherited interface documentation
        public bool IsValid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
        }
        // See inherited interface documentation
        public double CorrectedValue
        {
            get
            {
                return correctedValue;
            }
            set
            {
                correctedValue = value;
            }
        }
        // See inherited interface documentation
        public double OriginalValue
        {
            get
            {
                return originalValue;
            }
            private set
            {
                originalValue = value;
            }
        }
        // See inherited interface documentation
        public int X
        {
            get
            {
                return x;
            }
            private set
            {
                x = value;
            }
        }
        // See inherited interface documentation
        public int Y
        {
            get
            {
                return y;
            }
            private set
            {
                y = value;
            }
        }

        /// <summary>
        /// Creates a <see cref="PixelSample"/>.
        /// </summary>
        /// <param name="x">The x location of the <see cref="PixelSample"/> in the image.</param>
        /// <param name="y">The y location of the <see cref="PixelSample"/> in the image.</param>
        /// <param name="originalValue">The original value of the <see cref="PixelSample"/> (before correction).</param>
        /// <param name="correctedValue">The new (corrected) value of the <see cref="PixelSample"/>.</param>
        /// <param name="isDefinitelyHP">Is <see langword="true"/> if the pixel is definitely a Hot Pixel, otherwise <see langword="false"/>.</param>
        /// <param name="sigma">
        /// The sigma that this <see cref="PixelSample"/> exceeded.
        /// Or a value indicating that this was not a sigma hot pixel.
        /// </param>
        /// <param name="isSidePixel">Is <see langword="true"/> if the pixel was a side pixel (on the image edge), otherwise <see langword="false"/>.</param>
        public PixelSample(int x, int y, double originalValue, double correctedValue, bool isDefinitelyHP, double sigma, bool isSidePixel)
        {
            IsValid = true;
            X = x;
            Y = y;
            OriginalValue = originalValue;
            CorrectedValue = correctedValue;
            IsDefinitelyHP = isDefinitelyHP;
            SigmaValue = sigma;
            IsSidePixel = isSidePixel;
        }
        // See inherited interface documentation
        public bool IsDefinitelyHP
        {
            get
            {
                return definitelyHotPixel;
            }
            private set
            {
                definitelyHotPixel = value;
            }
        }
        // See inherited interface documentation
        public double SigmaValue
        {
            get
            {
                return sigmaValue;
            }
            private set
            {
                sigmaValue = value;
            }
        }
        // See inherited interface documentation
        public bool IsSidePixel
        {
            get
            {
                return sidePixel;
            }
            private set
            {
                sidePixel = value;
            }
        }

        #region Private fields

        private bool valid;
        private double correctedValue;
        private int x;
        private int y;
        private double originalValue;
        private bool definitelyHotPixel;
        private double sigmaValue;
        private bool sidePixel;

        #endregion
    }
}
