/*
 * Lists the two movement states an external filter wheel reports.
 */
namespace Ixsalin.Image
{
    public enum ExternalFilterWheelState
    {
        Idle = 0,

        Moving = 1
    }
}
