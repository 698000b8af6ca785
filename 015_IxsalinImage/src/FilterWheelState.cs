namespace Ixsalin.Image
{
    /// <summary>
    /// The state of the filter wheel.
    /// </summary>
    public enum FilterWheelState
    {
        Idle = 0,
        Moving = 1,
        Initialising = 2,
    }
}
