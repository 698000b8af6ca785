namespace Ixsalin.Image
{
    /// <summary>
    /// The drawing mode in fast mode.
    /// </summary>
    public enum FastModeDrawingMode
    {
        None = 0,
        DrawFirst = 1,
        DrawAll = 2,
        DrawEvery = 3,
    }
}
