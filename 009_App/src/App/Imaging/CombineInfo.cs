/*
 * Holds the settings for one combine step: the constructor copies the image number, width, height,
 * pixel combine type and failure handling type, and each property has a public getter but a
 * private setter. Callers can read these values but cannot change them after construction.
 */
using Ixsalin.Core;

namespace App.Imaging
{
    // See inherited interface documentation.
    public class CombineInfo : IAlignOptions
    {
        /// <summary>
        /// Creates a <see cref="CombineInfo"/>.
        /// </summary>
        public CombineInfo(int imageNumber, int width, int height, PixelCombineType pixelCombineType, ImageCombineFailType imageCombineFailType)
        {
            // Values are stored exactly as given. Nothing checks that the image number, width or
            // height are positive, so zero or negative sizes are kept unchanged.
            ImageNumber = imageNumber;
            Width = width;
            Height = height;
            PixelCombineType = pixelCombineType;
            ImageCombineFailType = imageCombineFailType;
        }
        // See inherited interface documentation.
        public int ImageNumber
        {
            get
            {
                return imageNumber;
            }
            // With a private setter, only code inside this class can change the image number, and
            // in this class only the constructor does so.
            private set
            {
                imageNumber = value;
            }
        }
        // See inherited interface documentation.
        public int Width
        {
            get
            {
                return width;
            }
            private set
            {
                width = value;
            }
        }
        // See inherited interface documentation.
        public int Height
        {
            get
            {
                return height;
            }
            private set
            {
                height = value;
            }
        }
        // See inherited interface documentation.
        public PixelCombineType PixelCombineType
        {
            get
            {
                return pixelCombineType;
            }
            private set
            {
                pixelCombineType = value;
            }
        }
        // See inherited interface documentation.
        public ImageCombineFailType ImageCombineFailType
        {
            get
            {
                return imageCombineFailType;
            }
            private set
            {
                imageCombineFailType = value;
            }
        }

        #region Private fields

        /// <summary>
        /// Each backing field is written only through its private setter during construction, so an
        /// instance always reflects the arguments it was created with.
        /// </summary>
        private int imageNumber;
        private int width;
        private int height;
        private PixelCombineType pixelCombineType;
        private ImageCombineFailType imageCombineFailType;

        #endregion
    }
}
