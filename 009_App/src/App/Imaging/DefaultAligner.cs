namespace App.Imaging
{
    // See inherited interface documentation.
    public class DefaultAligner : IAligner
    {
        /// <summary>
        /// Creates a <see cref="DefaultAligner"/>.
        /// </summary>
        /// <param name="clusterFinder">
        /// The cluster finder to use.
        /// </param>
        public DefaultAligner(IBlockReader clusterFinder)
        {
            this.clusterFinder = clusterFinder;
        }
        /// <summary>
        /// Creates a <see cref="DefaultAligner"/> using the standard cluster finder.
        /// </summary>
        public DefaultAligner()
        {
            this.clusterFinder = AlignmentDefaults.cvh;
            this.hotPixelSource = new HotPixelSource();
        }
        /// <summary>
        /// <see cref="DefaultAligner"/> constructed with default values.
        /// </summary>
        private static DefaultAligner defaultAligner = new DefaultAligner();

        /// <summary>
        /// Convenience property: gets the default <see cref="DefaultAligner"/>.
        /// </summary>
        public static IAligner Default
        {
            get
            {
                return defaultAligner;
            }
        }

        #region Private fields

        private IBlockReader clusterFinder;
        private HotPixelSource hotPixelSource;
        private IItemList<IFrameStatistics> rawStars;
        private IItemList<IHotPixel> hotPixels;
        private IItemList<IFrameStatistics> usefulStars;

        #endregion
    }
}
