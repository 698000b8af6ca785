namespace Ixsalin.Image
{
    /// <summary>
    /// The mode of the bitmap manager.
    /// </summary>
    internal enum BitmapManagerMode
    {
        Normal = 0,
        MemoryMapped = 1,
    }
}
