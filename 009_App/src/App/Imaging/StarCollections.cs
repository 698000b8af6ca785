/*
 * Groups the stars found in a frame into four lists: raw stars, hot pixels, useful stars and
 * rejected stars. The constructor creates each list empty, and the properties expose them by
 * reference. Because the getters return the lists themselves, a change made through one returned
 * list is seen by every other reader of this object.
 */
namespace App.Imaging
{
    // See inherited interface documentation.
    public class StarCollections : IFrameGroups
    {
        /// <summary>
        /// Creates a <see cref="StarCollections"/>.
        /// </summary>
        public StarCollections()
        {
            this.rawStars = new ExtendedList<IFrameStatistics>();
            // Hot pixels are held as IFrameStatistics here, the same element type as the three
            // star lists.
            this.hotPixels = new ExtendedList<IFrameStatistics>();
            this.usefulStars = new ExtendedList<IFrameStatistics>();
            this.rejectedStars = new ExtendedList<IFrameStatistics>();
        }

        // See inherited interface documentation.
        public IItemList<IFrameStatistics> RawStars
        {
            get
            {
                return this.rawStars;
            }
        }
        // See inherited interface documentation.
        public IItemList<IFrameStatistics> HotPixels
        {
            get
            {
                return this.hotPixels;
            }
        }
        // See inherited interface documentation.
        public IItemList<IFrameStatistics> UsefulStars
        {
            get
            {
                return this.usefulStars;
            }
        }
        // See inherited interface documentation.
        public IItemList<IFrameStatistics> RejectedStars
        {
            get
            {
                return this.rejectedStars;
            }
        }
        #region Private fields

        /// <summary>
        /// These fields are assigned only in the constructor, so each property returns the same
        /// list for the life of the object.
        /// </summary>
        private ExtendedList<IFrameStatistics> rawStars;
        private ExtendedList<IFrameStatistics> hotPixels;
        private ExtendedList<IFrameStatistics> usefulStars;
        private ExtendedList<IFrameStatistics> rejectedStars;

        #endregion
    }
}
