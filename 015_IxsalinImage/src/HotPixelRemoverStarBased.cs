namespace Ixsalin.Image
{
    using System.Diagnostics;
    using Ixsalin.Core;

    /// <summary>
    /// Removes hot pixels using the stars found in the image.
    /// </summary>
    public class HotPixelRemoverStarBased : IHotPixelRemoverMono
    {
        private IStarExtractor starExtractor;

        /// <summary>
        /// Initializes a new instance of the <see cref="HotPixelRemoverStarBased"/> class.
        /// </summary>
        public HotPixelRemoverStarBased()
            : this(new StarExtractorBasic())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HotPixelRemoverStarBased"/> class.
        /// </summary>
        /// <param name="starExtractor">The star extractor.</param>
        public HotPixelRemoverStarBased(IStarExtractor starExtractor)
        {
            this.starExtractor = starExtractor ?? new StarExtractorBasic();
        }

        /// <summary>
        /// Removes hot pixels from an instance of <see cref="IPixelList"/>.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        public void RemoveHotPixels(IPixelList pixels)
        {
            var watch = Stopwatch.StartNew();
            var stars = this.starExtractor.ExtractStars(pixels);
            watch.Restart();

            var hotPixels = HotPixelFinder.FindHotPixels(pixels, stars);
            watch.Restart();

            this.RemoveHotPixels(pixels, hotPixels);
        }

        /// <summary>
        /// Removes the hot pixels.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <param name="hotPixels">The hot pixels.</param>
        public unsafe void RemoveHotPixels(IPixelList pixels, IArray<IHotPixel> hotPixels)
        {
            if (hotPixels == null)
            {
                return;
            }

            if (hotPixels.Count == 0)
            {
                return;
            }

            int width = pixels.Width;
            int height = pixels.Height;
            int nmrPixel = pixels.NmrPixel;
            using (var pStart = pixels.CreatePixelPointer())
            {
                ushort* pPixel = pStart.Pointer;
                foreach (IHotPixel hotPixel in hotPixels)
                {
                    Point2D hotPixelPosition = hotPixel.Position;
                    var x = (int)hotPixelPosition.X;
                    var y = (int)hotPixelPosition.Y;

                    var i = (width * y) + x;
                    pPixel[i] = PixelListHelper.AverageNeighbourUShort(pPixel, i, width, height, nmrPixel);
                }
            }
        }

        /// <summary>
        /// Simple class for holding HotPixelData data
        /// </summary>
        public class HotPixelData
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="HotPixelData"/> class.
            /// </summary>
            /// <param name="image">The image.</param>
            /// <param name="hotPixels">The hot pixels.</param>
            public HotPixelData(IImage image, IArray<IHotPixel> hotPixels)
            {
                this.Image = image;
                this.HotPixels = hotPixels;
            }

            /// <summary>
            /// Gets the image.
            /// </summary>
            /// <value>The image.</value>
            public IImage Image { get; private set; }

            /// <summary>
            /// Gets the hot pixels.
            /// </summary>
            /// <value>The hot pixels.</value>
            public IArray<IHotPixel> HotPixels { get; private set; }
        }
    }
}
