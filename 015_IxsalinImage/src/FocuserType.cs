namespace Ixsalin.Image
{
    /// <summary>
    /// The type of focuser.
    /// </summary>
    public enum FocuserType
    {
        None = 0,
        Other = 1,
    }
}
