/*
 * Stores a hot pixel's position and the pixel value read there; both are fixed at construction.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class HotPixel : IHotPixel
    {
        public HotPixel(Point2D position, double value)
        {
            this.Position = position;
            this.Value = value;
        }
        public Point2D Position { get; private set; }
        public double Value { get; private set; }
    }
}
