namespace Ixsalin.Image
{
    /// <summary>
    /// The axes flipped by the auto guider on a meridian flip.
    /// </summary>
    public enum AutoGuiderMeridianFlipType
    {
        None = 0,
        X = 1,
        Y = 2,
        XY = 3,
    }
}
