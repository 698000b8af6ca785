/*
 * Holds a pixel mask position as two integer ranges, X and Y, each created linearly with identical
 * settings except the starting value. When a parent mask collection is supplied, changes to either
 * coordinate's value are forwarded to that collection's Update, which reports the collection
 * through its callback.
 */
namespace Ixsalin.Core.DORVILIA
{
    #region Using Directives


    #endregion

    public class DORVILIAPixelMask : IQSIPixelMask
    {
        #region Fields

        private readonly SmartRangeInt x;
        private readonly SmartRangeInt y;

        #endregion

        #region Constructors and Destructors

        public DORVILIAPixelMask(int X, int Y)
        {
            // Both coordinates share one factory call pattern, so only the initial value differs
            // between them.
            this.x = SmartRangeInt.CreateLinear(0, 10000, X, 1);
            this.y = SmartRangeInt.CreateLinear(0, 10000, Y, 1);
        }

        public DORVILIAPixelMask(int X, int Y, DORVILIAPixelMasks parent)
            : this(X, Y)
        {
            // Only the three-argument constructor wires these events, so a mask built without a
            // parent changes silently.
            this.x.Value.Updated += parent.Update;
            this.y.Value.Updated += parent.Update;
        }

        #endregion

        #region Public Properties

        public ISmartRangeInt X
        {
            get
            {
                return this.x;
            }
        }

        public ISmartRangeInt Y
        {
            get
            {
                return this.y;
            }
        }

        #endregion
    }
}
