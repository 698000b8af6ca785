/*
 * Hot-pixel calculation state: not connected, idle or recalculating.
 */
namespace Ixsalin.Image
{
    public enum PermanentHotPixelCalcState
    {
        NotConnected,
        Idle,
        Recalc
    }
}
