namespace App.Imaging
{
    // See inherited interface documentation.
    public class StarField : IStarField
    {
        /// <summary>
        /// Creates a <see cref="StarField"/>.
        /// </summary>
        public StarField(IItemList<IFrameStatistics> rawStars, IItemList<IHotPixel> hotPixels, IItemList<IFrameStatistics> usefulStars)
        {
            this.RawStars = rawStars;
            this.HotPixels = hotPixels;
            this.UsefulStars = usefulStars;
        }
        /// <summary>
        /// Empty <see cref="StarField"/>.
        /// </summary>
        private static StarField empty = new StarField(ExtendedList<IFrameStatistics>.Empty, ExtendedList<IHotPixel>.Empty, ExtendedList<IFrameStatistics>.Empty);

        /// <summary>
        /// Convenience property: gets the container for the empty <see cref="StarField"/>.
        /// </summary>
        public static IStarField Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Gets or sets the raw <see cref="IFrameStatistics"/>s contained in this <see cref="StarField"/>.
        /// </summary>
        public IItemList<IFrameStatistics> RawStars
        {
            get
            {
                return rawStars;
            }
            set
            {
                rawStars = value;
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="IHotPixel"/>s contained in this <see cref="StarField"/>.
        /// </summary>
        public IItemList<IHotPixel> HotPixels
        {
            get
            {
                return hotPixels;
            }
            set
            {
                hotPixels = value;
            }
        }
        /// <summary>
        /// Gets or sets the useful <see cref="IFrameStatistics"/>s contained in this <see cref="StarField"/>.
        /// </summary>
        public IItemList<IFrameStatistics> UsefulStars
        {
            get
            {
                return usefulStars;
            }
            set
            {
                usefulStars = value;
            }
        }
        /// <summary>
        /// Gets or sets the convex hull contained in this <see cref="StarField"/>.
        /// </summary>
        public IHullData ConvexHull
        {
            get
            {
                return convexHull;
            }
            set
            {
                convexHull = value;
            }
        }

        #region Private fields

        private IItemList<IFrameStatistics> rawStars;
        private IItemList<IHotPixel> hotPixels;
        private IItemList<IFrameStatistics> usefulStars;
        private IHullData convexHull;

        #endregion
    }
}
