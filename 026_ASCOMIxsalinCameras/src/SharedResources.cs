namespace ASCOM.IxsalinCameras
{
    /// <summary>
    /// What the camera drivers served by one process share: the camera library, called in this process.
    /// </summary>
    public static class SharedResources
    {
        public static global::Ixsalin.Core.IArtemisDLL DLL
        {
            get { return global::Ixsalin.Core.ArtemisDLL.Direct; }
        }
    }
}
