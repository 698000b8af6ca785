namespace Ixsalin.Image
{
    /// <summary>
    /// Finds hot pixels in a mono image
    /// </summary>
    public class HotPixelRemoverMonoWalkingGrid : IHotPixelRemoverMono, IHotPixelIdentifier
    {
    }
}
