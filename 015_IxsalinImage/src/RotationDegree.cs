namespace Ixsalin.Image
{
    /// <summary>
    /// Quarter-turn rotations; the enum value times 90 gives the degrees, so Rotate270 is 3 and 3 ×
    /// 90 = 270.
    /// </summary>
    public enum RotationDegree
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
