namespace Ixsalin.Image
{
    /// <summary>
    /// The guide direction.
    /// </summary>
    public enum GuideDirection
    {
        North = 0,
        South = 1,
        East = 2,
        West = 3,
    }
}
