/*
 * Hot-pixel result outcome, Success or Saturated; Success is the zero default.
 */
namespace Ixsalin.Image
{
    public enum PermanentHotPixelResultError
    {
        Success,
        Saturated
    }
}
