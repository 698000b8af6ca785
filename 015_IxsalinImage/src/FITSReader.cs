using Ixsalin.Core;
using System;
namespace Ixsalin.Image
{
    /// <summary>
    /// Reads FITS files into an <see cref="IImage"/>.
    /// </summary>
    public class FITSReader : IFITSReader
    {
        private IHotPixelRemoverMono monoHotPixelRemover;
        private IDebayer debayer;
        private ImageType defaultType;
        private PermanentHotPixelList hpList;
        
        /// <summary>
        /// Initialises a new instance of the <see cref="FITSReader"/> class.
        /// </summary>
        public FITSReader(IHotPixelRemoverMono monoHotPixelRemover, IDebayer debayer)
        {
            this.monoHotPixelRemover = monoHotPixelRemover;
            this.debayer = debayer;
            defaultType = ImageType.Mono;
            hpList = new PermanentHotPixelList(SimpleArray<int>.Empty, 0, 0);
        }

        /// <summary>
        /// Gets the <see cref="IImage"/> using X and Y values of first tiles data.
        /// </summary>
        /// <param name="path">The file to read from.</param>
        /// <param name="rawPixels">Will get the copy of the raw pixel data. Output only variable.</param>
        /// <param name="x">X position of the first tile to transform as pixel list.</param>
        /// <param name="y">Y position of the first tile to transform as pixel list.</param>
        /// <returns>
        /// The IImage for the read file. This will return null if the file could not be read.
        /// </returns>
        public IImage ReadImage(String path, ref ushort[] rawPixels, double exposureSecs = 1, int x = 0, int y = 0)
        {
            IImageDetails details;
            ushort[] pixelData;
            ImageType? type;

            if (!FITSParser.GetImageDetails(path, out details, out pixelData, out type, exposureSecs, x, y))
            {
                rawPixels = null;
                return null;
            }

            if (rawPixels != null)
            {
                rawPixels = PixelListHelper.MakeCopy(pixelData, details.NmrPixel());
            }

            if (!type.HasValue)
            {
                type = defaultType;
            }

            var pixelList = new PixelList(pixelData, details.Width, details.Height);

            if (type.Value == ImageType.Colour)
            {
                return new ColourImage(details, pixelList, debayer);
            }

            return new MonoImage(details, pixelList, monoHotPixelRemover);
        }

        /// <summary>
        /// Gets the <see cref="IRawImage"/> using X and Y values of first tiles data.
        /// </summary>
        /// <param name="path">The file to read from.</param>
        /// <returns>
        /// The IRawImage for the read file. This will return null if the file could not be read.
        /// </returns>
        public IRawImage ReadRawImage(String path, double exposureSecs = 1, int x = 0, int y = 0)
        {
            IImageDetails details;
            ushort[] pixelData;
            ImageType? type;

            if (!FITSParser.GetImageDetails(path, out details, out pixelData, out type, exposureSecs, x, y))
            {
                return null;
            }
            if (!type.HasValue)
            {
                type = defaultType;
            }

            return new RawImage(details, type.Value, pixelData, BinningInfo.Standard, hpList);
        }

        /// <summary>
        /// Gets the <see cref="IRawImage"/> using X and Y values of first tiles data.
        /// </summary>
        /// <param name="path">The file to read from.</param>
        /// <param name="pixelList">The pixel list to alter.</param>
        /// <param name="x">X position of the first tile to transform as pixel list.</param>
        /// <param name="y">Y position of the first tile to transform as pixel list.</param>
        /// <returns>
        /// The IRawImage for the read file. This will return null if the file could not be read.
        /// </returns>
        public IRawImage ReadRawImage(String path, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0)
        {
            IImageDetails details;
            ImageType? type;

            if (!FITSParser.GetImageDetails(path, out details, pixelList, out type, exposureSecs, x, y))
            {
                return null;
            }
            if (!type.HasValue)
            {
                type = defaultType;
            }

            return new RawImage(details, type.Value, pixelList, BinningInfo.Standard, hpList);
        }

        public IRawImage ReadRawImage(IIxsalinMemoryMappedFileReader file, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0)
        {
            IImageDetails details;
            ImageType? type;

            if (!FITSParser.GetImageDetails(file, out details, pixelList, out type, exposureSecs, x, y))
            {
                return null;
            }
            if (!type.HasValue)
            {
                type = defaultType;
            }

            return new RawImage(details, type.Value, pixelList, BinningInfo.Standard, hpList);
        }

        /// <summary>
        /// Gets or sets what <see cref="ImageType"/> to use when reading an image where the image type cannot be discerned.
        /// </summary>
        public ImageType DefaultType
        {
            get { return defaultType; }
            set { defaultType = value; }
        }
    }
}
