namespace Ixsalin.Image
{
    /// <summary>
    /// Information about a fast mode image.
    /// </summary>
    public struct FastImageInfo
    {
        /// <summary>
        /// The number of frames dropped.
        /// </summary>
        public byte FramesDropped;
    }
}
