/*
 * Work unit started by Perform that exposes a double array named Result.
 */
namespace Ixsalin.Image
{
    public interface IPixelSetterPerformer
    {
        void Perform();
        double[] Result { get; }
    }
}
