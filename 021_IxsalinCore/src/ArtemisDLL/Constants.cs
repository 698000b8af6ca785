namespace ArtemisDLL
{
    /// <summary>
    /// Values the SDK takes as arguments: the guide axes of ArtemisPulseGuide and ArtemisGuide.
    /// </summary>
    public static class Constants
    {
        public const int ARTEMIS_GUIDE_NORTH = 0;
        public const int ARTEMIS_GUIDE_SOUTH = 1;
        public const int ARTEMIS_GUIDE_EAST = 2;
        public const int ARTEMIS_GUIDE_WEST = 3;
    }
}
