namespace Ixsalin.Image
{
    /// <summary>
    /// The speed of the first ADC of E2V cameras.
    /// </summary>
    public enum E2VADC1Speed
    {
        OneHundredKHz = 0,
        TwoHundredKHz = 1,
        FourHundredKHz = 2,
    }
}
