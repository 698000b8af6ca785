using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelListCombinerShiftAndRotate : IPixelListCombiner
    {
        static IPixelListCombiner standard = new PixelListCombinerShiftAndRotate();
        static public IPixelListCombiner Standard
        {
            get { return standard; }
        }

        public PixelListCombinerShiftAndRotate()
        {
        }
    }
}
