/*
 * Mode set through IOverlappedExposureControl.Mode; None is the default.
 */
namespace Ixsalin.Image
{
    public enum OverlappedExposureMode
    {
        None,
        MS,
        Lines
    }
}
