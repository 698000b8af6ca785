namespace Ixsalin.Image
{
    /// <summary>
    /// The cross-hair display mode.
    /// </summary>
    public enum CrosshairMode
    {
        None = 0,
        Screen = 1,
        Image = 2,
    }
}
