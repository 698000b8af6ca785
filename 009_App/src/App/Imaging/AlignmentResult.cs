namespace App.Imaging
{
    // See inherited interface documentation.
    public class AlignmentResult : IStarPairing
    {
        /// <summary>
        /// Creates an <see cref="AlignmentResult"/>.
        /// </summary>
        public AlignmentResult(IStarField image1, IStarField image2, IItemList<IFrameCalc> pairs, IAlignParams alignParams)
        {
            this.Image1 = image1;
            this.Image2 = image2;
            this.Pairs = pairs;
            this.AlignParams = alignParams;
        }
        /// <summary>
        /// Empty <see cref="AlignmentResult"/>.
        /// </summary>
        private static AlignmentResult empty = new AlignmentResult(StarField.Empty, StarField.Empty, ExtendedList<IFrameCalc>.Empty, TransformParams.Identity);

        /// <summary>
        /// Convenience property: gets the container for the empty <see cref="AlignmentResult"/>.
        /// </summary>
        public static IStarPairing Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Gets or sets the first <see cref="IStarField"/> contained in this <see cref="AlignmentResult"/>.
        /// </summary>
        public IStarField Image1
        {
            get
            {
                return image1;
            }
            set
            {
                image1 = value;
            }
        }
        /// <summary>
        /// Gets or sets the second <see cref="IStarField"/> contained in this <see cref="AlignmentResult"/>.
        /// </summary>
        public IStarField Image2
        {
            get
            {
                return image2;
            }
            set
            {
                image2 = value;
            }
        }
        /// <summary>
        /// Gets or sets the pairs contained in this <see cref="AlignmentResult"/>.
        /// </summary>
        public IItemList<IFrameCalc> Pairs
        {
            get
            {
                return pairs;
            }
            set
            {
                pairs = value;
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="IAlignParams"/> contained in this <see cref="AlignmentResult"/>.
        /// </summary>
        public IAlignParams AlignParams
        {
            get
            {
                return alignParams;
            }
            set
            {
                alignParams = value;
            }
        }

        #region Private fields

        private IStarField image1;
        private IStarField image2;
        private IItemList<IFrameCalc> pairs;
        private IAlignParams alignParams;

        #endregion
    }
}
