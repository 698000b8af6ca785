/*
 * Supplies arrays: GetEditArray returns one sized by a pixel count, and Switch returns another.
 */
namespace Ixsalin.Image
{
    public interface IResultArrayManager<T>
    {
        T[] GetEditArray(int nPixel);

        T[] Switch();
    }
}
