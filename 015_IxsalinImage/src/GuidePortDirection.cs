namespace Ixsalin.Image
{
    /// <summary>
    /// The guide port direction values.
    /// </summary>
    public enum GuidePortDirection
    {
        North = 1,
        South = 2,
        East = 4,
        West = 8,
    }
}
