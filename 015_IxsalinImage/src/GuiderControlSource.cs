namespace Ixsalin.Image
{
    /// <summary>
    /// The source used to control guiding.
    /// </summary>
    public enum GuiderControlSource
    {
        None = 0,
        Camera = 1,
        Telescope = 2,
    }
}
