/*
 * Immutable rectangle made of an IxsalinSize and a Point2D location, with a shared Zero instance.
 */
namespace Ixsalin.Core
{
    public struct IxsalinRect
    {
        static IxsalinRect zero = new IxsalinRect(0.0, 0.0, 0.0, 0.0);
        public static IxsalinRect Zero
        {
            get { return zero; }
        }

        /// <summary>
        /// Arguments come size first, then position: (width, height, x, y); e.g. (3, 4, 1, 2) is a
        /// 3 by 4 rectangle at (1, 2).
        /// </summary>
        public IxsalinRect(double width, double height, double x, double y) :
            this()
        {
            this.Size = new IxsalinSize(width, height);
            this.Location = new Point2D(x, y);
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}]", Location, Size);
        }

        public IxsalinSize Size
        {
            get;
            private set;
        }
        public Point2D Location
        {
            get;
            private set;
        }
    }
}
