namespace Ixsalin.Image
{
    /// <summary>
    /// The source of the filter wheel.
    /// </summary>
    public enum FilterWheelSource
    {
        None = 0,
        Internal = 1,
        External = 2,
    }
}
