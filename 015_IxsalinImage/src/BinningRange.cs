namespace Ixsalin.Image
{
    /// <summary>
    /// The range of binning values.
    /// </summary>
    public enum BinningRange
    {
        Linear = 0,
        Power2 = 1,
        RestrictToSymmetricBinning = 2,
    }
}
