/*
 * Holds one double value that starts at zero, alongside two public constant bounds of 5 and 100.
 * The setter does not clamp to these bounds, so any value can be stored.
 */
namespace App.Imaging
{
    public class Parameters : IGroupSplitter
    {
        public const double UpperBound = 100d;
        public const double LowerBound = 5d;

        /// <summary>
        /// Creates a <see cref="Parameters"/>.
        /// </summary>
        public Parameters()
        {
            this.value = 0d;
        }
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        #region Private fields

        private double value;

        #endregion
    }
}
