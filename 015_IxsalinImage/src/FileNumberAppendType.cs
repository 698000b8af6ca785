namespace Ixsalin.Image
{
    /// <summary>
    /// How a number is appended to a file name.
    /// </summary>
    public enum FileNumberAppendType
    {
        Left = 0,
        LeftPadded = 1,
        None = 2,
        Right = 3,
        RightPadded = 4,
    }
}
