/*
 * Declares the nested types a pixel analyzer works with. A runnable batch carries a background
 * corrector, a raw rectangle of pixel values with its width and x offset, statistics, and a list
 * of resulting pixels. A record pairs a pixel point with its classification and coordinates, and
 * an enum defines the classifications.
 */
using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public class PixelAnalyzer : IChannelMixer
    {
        /// <summary>
        /// Creates a <see cref="PixelAnalyzer"/>.
        /// </summary>
        public PixelAnalyzer()
        {}

        private class PixelBatch : IRunnable
        {
            public PixelBatch(IPixelCorrector background, double[] rectanglePixelsRaw, int width, int x0, IPixelStats stats)
            {
                this.background = background;
                this.rectanglePixelsRaw = rectanglePixelsRaw;
                this.width = width;
                this.x0 = x0;
                this.stats = stats;
            }

            /// <summary>
            /// Pixels has a private setter and the constructor does not assign it, so it stays null
            /// until the batch itself sets it.
            /// </summary>
            public IItemList<IPixelPoint> Pixels { get; private set; }

            private IPixelCorrector background;
            private double[] rectanglePixelsRaw;
            private int width;
            private int x0;
            private IPixelStats stats;
        }

        private class PixelRecord
        {
            public PixelRecord(IPixelPoint info, PixelKind type, int x, int y)
            {
                this.Info = info;
                this.Type = type;
                this.X = x;
                this.Y = y;
            }

            public IPixelPoint Info { get; private set; }
            public PixelKind Type { get; private set; }
            public int X { get; private set; }
            public int Y { get; private set; }
        }

        /// <summary>
        /// Unclassified is zero, so a default-initialised PixelKind reads as Unclassified.
        /// </summary>
        private enum PixelKind
        {
            Unclassified = 0,
            HotPixel = 1,
            ColdPixel = 2,
            SidePixel = 3
        }
    }
}
