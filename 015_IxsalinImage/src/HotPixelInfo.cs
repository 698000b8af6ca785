namespace Ixsalin.Image
{
    /// <summary>
    /// Stores information about a hot pixel.
    /// </summary>
    public class HotPixelInfo : IHotPixelInfo
    {
        public HotPixelInfo(int x, int y, double originalValue, double correctedValue, bool isDefinetelyHP, double sigmaValue, bool isSidePixel)
        {
            IsValid = true;
            X = x;
            Y = y;
            OriginalValue = originalValue;
            CorrectedValue = correctedValue;
            IsDefinitelyHP = isDefinetelyHP;
            SigmaValue = sigmaValue;
            IsSidePixel = isSidePixel;
        }

        public void SetNotHotPixel()
        {
            if (IsDefinitelyHP)
            {
                return;
            }
            IsValid = false;
        }
        
        /// <summary>
        /// Gets or sets whether this is still treated as a hot pixel.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the corrected value.
        /// </summary>
        public double CorrectedValue { get; set; }

        /// <summary>
        /// The value at the time when this was found.
        /// </summary>
        public double OriginalValue { get; private set; }

      
        /// <summary>
        /// The snapshots of the original x, y position.
        /// </summary>
        public int X { get; private set; }
        public int Y { get; private set; }
        
        public bool IsDefinitelyHP { get; private set; }
        public double SigmaValue { get; private set; }
        public bool IsSidePixel { get; private set; }
    }
}
