namespace Ixsalin.Core
{
    public class RangeValueControl
    {
        static RangeValueControlEmpty empty = new RangeValueControlEmpty();

        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>The empty.</value>
        public static IRangeValueControl Empty
        {
            get { return empty; }
        }
    }

    /// <summary>
    /// Empty control to use as a default instance when one is needed
    /// </summary>
    public class RangeValueControlEmpty : BaseRangeValueControl, IRangeValueControl
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeValueControlEmpty"/> class.
        /// </summary>
        public RangeValueControlEmpty() : base(0, 0, 0, null, null)
        {
            
        }
        #endregion

        #region IRangeValueControl Impelmentation
        /// <summary>
        /// Goes the forward.
        /// </summary>
        public void GoForward()
        {
        }

        /// <summary>
        /// Goes the back.
        /// </summary>
        public void GoBack()
        {
        }
        #endregion
    }
}
