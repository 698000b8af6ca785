namespace Ixsalin.Image
{
    /// <summary>
    /// The type of bitmap.
    /// </summary>
    public enum BitmapType
    {
        Standard = 0,
        WritableBitmap = 1,
    }
}
