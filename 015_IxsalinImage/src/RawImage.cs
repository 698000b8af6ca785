/*
 * Bundles a captured frame's details, mono or colour type, pixels, binning and permanent hot pixel
 * list into an IRawImage whose properties are fixed after construction. The ushort[] constructor
 * wraps the array in a PixelList sized from the details' Width and Height. The static factories
 * fix the type to Mono or Colour for either pixel form.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class RawImage : IRawImage
    {
        #region Constructors

        /// <summary>
        /// details must not be null here, since its Width and Height are read before the main
        /// constructor runs.
        /// </summary>
        public RawImage(IImageDetails details, ImageType type, ushort[] pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
            : this(details, type, new PixelList(pixels, details.Width, details.Height), binningInfo, hotPixels)
        {
        }

        public RawImage(IImageDetails details, ImageType type, IPixelList pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
        {
            this.Details = details;
            this.Type = type;
            this.Pixels = pixels;
            // A missing list is replaced by PermanentHotPixelList.Empty, so HotPixels is never
            // null and callers can read HotPixels.Pixels directly.
            this.HotPixels = hotPixels == null ? PermanentHotPixelList.Empty : hotPixels;
            // Stored as given; a null binningInfo is not replaced.
            this.BinningInfo = binningInfo;
        }

        #endregion

        #region Static Methods

        public static IRawImage CreateMono(IImageDetails details, ushort[] pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Mono, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateMono(IImageDetails details, IPixelList pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Mono, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateColour(IImageDetails details, ushort[] pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Colour, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateColour(IImageDetails details, IPixelList pixels, IBinningInfo binningInfo, IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Colour, pixels, binningInfo, hotPixels);
        }

        #endregion

        #region Public Properties

        public IImageDetails Details
        {
            get;
            private set;
        }

        public ImageType Type
        {
            get;
            private set;
        }

        public IPixelList Pixels
        {
            get;
            private set;
        }

        public IPermanentHotPixelList HotPixels
        {
            get;
            private set;
        }

        public IBinningInfo BinningInfo
        {
            get;
            private set;
        }

        #endregion
    }
}
