namespace App.Imaging
{
    /// <summary>
    /// Convenience type.
    /// </summary>
    public static class AlignerProvider
    {
        private static NullAligner aligner = new NullAligner();

        /// <summary>
        /// Gets the container for the default <see cref="IAligner"/>.
        /// </summary>
        public static IAligner Default
        {
            get
            {
                return aligner;
            }
        }
    }
}
