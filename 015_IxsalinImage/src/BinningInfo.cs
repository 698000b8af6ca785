/*
 * Holds a binning mode with horizontal and vertical bin factors, which can be set only through a
 * constructor or through SetFrom. The parameterless constructor and the shared Standard instance
 * both mean Normal mode with 1×1 binning.
 */
namespace Ixsalin.Image
{
    public class BinningInfo : IBinningInfo
    {
        /// <summary>
        /// A single shared instance that Standard returns to every caller.
        /// </summary>
        private static BinningInfo standard = new BinningInfo(BinningMode.Normal, 1, 1);

        public static IBinningInfo Standard
        {
            get { return BinningInfo.standard; }
        }

        #region Constructors

        public BinningInfo()
            : this(BinningMode.Normal, 1, 1)
        {
        }

        public BinningInfo(BinningMode mode, int xBin, int yBin)
        {
            this.Mode = mode;
            this.XBin = xBin;
            this.YBin = yBin;
        }

        public BinningInfo(IBinningInfo binningInfo)
        {
            this.Mode = binningInfo.Mode;
            this.XBin = binningInfo.XBin;
            this.YBin = binningInfo.YBin;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Overwrites all three values in place, so every holder of this instance sees the change.
        /// A null argument throws NullReferenceException.
        /// </summary>
        public void SetFrom(IBinningInfo binningInfo)
        {
            this.Mode = binningInfo.Mode;
            this.XBin = binningInfo.XBin;
            this.YBin = binningInfo.YBin;
        }

        #endregion

        #region Public Properties

        public BinningMode Mode
        {
            get;
            private set;
        }

        public int XBin
        {
            get;
            private set;
        }

        public int YBin
        {
            get;
            private set;
        }

        #endregion
    }
}
