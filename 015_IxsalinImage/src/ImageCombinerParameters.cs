/*
 * Carries the settings for merging one image into a stack: its number in the series, the frame
 * width and height, how pixels are combined, and what to do when combining fails. ReturnFailure
 * reads that last setting to choose which of two images to return.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    static public class IImageCombinerParametersExtender
    {
        /// <summary>
        /// Returns one for KeepOlder and two for any other fail type.
        /// </summary>
        static public IImage ReturnFailure(this IImageCombinerParameters parameters, IImage one, IImage two)
        {
            return parameters.ImageCombineFailType == ImageCombineFailType.KeepOlder ? one : two;
        }
    }

    public class ImageCombinerParameters : IImageCombinerParameters
    {
        public ImageCombinerParameters(int imageNumber, int width, int height, PixelCombineType pixelCombineType, ImageCombineFailType imageCombineFailType)
        {
            ImageNumber = imageNumber;
            Width = width;
            Height = height;
            this.PixelCombineType = pixelCombineType;
            this.ImageCombineFailType = imageCombineFailType;
        }

        public int ImageNumber
        {
            get;
            private set;
        }

        public int Width
        {
            get;
            private set;
        }

        public int Height
        {
            get;
            private set;
        }

        public PixelCombineType PixelCombineType
        {
            get;
            private set;
        }

        public ImageCombineFailType ImageCombineFailType
        {
            get;
            private set;
        }
    }
}
