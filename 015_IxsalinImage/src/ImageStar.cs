using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A star found in an image: its centre, the size of the box round it and the centres of its first and last rows.
    /// </summary>
    public class ImageStar : IImageStar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStar"/> class.
        /// </summary>
        /// <param name="position">The centre of the star.</param>
        /// <param name="width">The width of the star's box.</param>
        /// <param name="height">The height of the star's box.</param>
        /// <param name="radius">The radius of the star.</param>
        /// <param name="xStart">The x centre of the star's first row.</param>
        /// <param name="xEnd">The x centre of the star's last row.</param>
        public ImageStar(Point2D position, double width, double height, double radius, double xStart, double xEnd)
        {
            this.Position = position;
            this.Width = width;
            this.Height = height;
            this.Radius = radius;
            this.XStart = xStart;
            this.XEnd = xEnd;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStar"/> class.
        /// </summary>
        /// <param name="x">The x centre of the star.</param>
        /// <param name="y">The y centre of the star.</param>
        /// <param name="width">The width of the star's box.</param>
        /// <param name="height">The height of the star's box.</param>
        /// <param name="radius">The radius of the star.</param>
        /// <param name="xStart">The x centre of the star's first row.</param>
        /// <param name="xEnd">The x centre of the star's last row.</param>
        public ImageStar(double x, double y, double width, double height, double radius, double xStart, double xEnd)
            : this(new Point2D(x, y), width, height, radius, xStart, xEnd)
        {
        }

        /// <summary>
        /// Returns the stars whose radius is at least the given radius.
        /// </summary>
        /// <param name="stars">The stars.</param>
        /// <param name="minRadius">The smallest radius kept.</param>
        /// <returns>The stars kept, in their original order.</returns>
        public static IArray<IImageStar> RemoveStarsSmallerThan(IArray<IImageStar> stars, double minRadius)
        {
            var list = new SimpleArray<IImageStar>();
            if (stars == null)
            {
                return list;
            }
            foreach (var star in stars)
            {
                if (star.Radius >= minRadius)
                {
                    list.Add(star, false);
                }
            }
            return list;
        }

        public override string ToString()
        {
            return string.Format("{0} R:{1:f2} ({2:f1}x{3:f1})", Position, Radius, Width, Height);
        }

        public Point2D Position { get; private set; }

        public double Radius { get; private set; }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public double XStart { get; private set; }

        public double XEnd { get; private set; }
    }
}
