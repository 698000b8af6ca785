namespace Ixsalin.Image
{
    /// <summary>
    /// The speed of the second ADC of E2V cameras.
    /// </summary>
    public enum E2VADC2Speed
    {
        OneMHz = 0,
        TwoMHz = 1,
        FiveMHz = 2,
    }
}
