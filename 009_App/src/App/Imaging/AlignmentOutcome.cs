namespace App.Imaging
{
    // See inherited interface documentation.
    public class AlignmentOutcome : IPairValidator
    {
        /// <summary>
        /// Creates an <see cref="AlignmentOutcome"/>.
        /// </summary>
        public AlignmentOutcome(StarField first, StarField second)
        {
            this.first = first;
            this.second = second;
        }
        // See inherited interface documentation.
        public IAlignParams Transform
        {
            get
            {
                return transform;
            }
        }
        // See inherited interface documentation.
        public IStarPairing Alignment
        {
            get
            {
                return alignment;
            }
        }

        #region Private fields

        private TransformParams transform;
        private AlignmentResult alignment;
        private StarField first;
        private StarField second;

        #endregion
    }
}
