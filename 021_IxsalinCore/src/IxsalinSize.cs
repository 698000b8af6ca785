/*
 * Immutable width and height pair with a shared Zero value.
 */
namespace Ixsalin.Core
{
    public struct IxsalinSize
    {
        static IxsalinSize zero = new IxsalinSize(0.0, 0.0);
        public static IxsalinSize Zero
        {
            get { return zero; }
        }

        public IxsalinSize(double width, double height) :
            this()
        {
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            // Formats as width, a comma, then height, e.g. new IxsalinSize(3, 4) gives "3,4".
            return string.Format("{0},{1}", Width, Height);
        }

        public double Width
        {
            get;
            private set;
        }
        public double Height
        {
            get;
            private set;
        }
    }
}
