namespace Ixsalin.Image
{
    /// <summary>
    /// The number of ADC samples of E2V cameras.
    /// </summary>
    public enum E2VNumADCSamples
    {
        One = 0,
        Two = 1,
        Four = 2,
    }
}
