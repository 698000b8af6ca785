/*
 * Base hot-pixel result that carries only a Success or Saturated code.
 */
namespace Ixsalin.Image
{
    public interface IPermanentHotPixelResults
    {
        PermanentHotPixelResultError Error { get; }
    }
}
