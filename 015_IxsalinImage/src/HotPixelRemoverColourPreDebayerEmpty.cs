/*
 * A hot pixel remover for colour data before debayering that does nothing: both overloads leave
 * the pixel data and the colour planes unchanged.
 */
namespace Ixsalin.Image
{
    public class HotPixelRemoverColourPreDebayerEmpty : IHotPixelRemoverColourPreDebayer
    {
        #region IHotPixelRemoverColourPreDebayer Members

        public void RemoveHotPixels(ushort[] pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue)
        {
        }

        public void RemoveHotPixels(IPixelList pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue, bool hasExtraColumn)
        {
        }

        #endregion
    }
}
