namespace Ixsalin.Image
{
    /// <summary>
    /// The type of filter wheel.
    /// </summary>
    public enum FilterWheelType
    {
        None = 0,
        Internal = 1,
        EFW1 = 2,
        EFW2 = 3,
        EFW3 = 4,
    }
}
