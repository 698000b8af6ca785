namespace Ixsalin.Image
{
    /// <summary>
    /// Sequence ordering kind, sequential or grouped; Sequential is the default.
    /// </summary>
    public enum SequenceType
    {
        Sequential,
        Grouped
    }
}
