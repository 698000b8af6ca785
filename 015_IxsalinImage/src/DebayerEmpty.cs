/*
 * Implements IDebayer without debayering: it only allocates three zero-filled planes the size of
 * the raw image.
 */
namespace Ixsalin.Image
{
    public class DebayerEmpty : IDebayer
    {
        #region IDebayer Members

        public void Perform(ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset,
                            out ushort[] redPixels, out ushort[] greenPixels, out ushort[] bluePixels)
        {
            // Size comes from rawPixels.Length; width, height and offsets are ignored.
            redPixels = new ushort[rawPixels.Length];
            greenPixels = new ushort[rawPixels.Length];
            bluePixels = new ushort[rawPixels.Length];
        }

        #endregion
    }
}
