namespace Ixsalin.Image
{
    /// <summary>
    /// The debayer mode.
    /// </summary>
    public enum DebayerMode
    {
        Normal = 0,
        Reduce = 1,
    }
}
