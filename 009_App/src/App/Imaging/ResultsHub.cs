namespace App.Imaging
{
    // See inherited interface documentation
    public class ResultsHub : IChannelLevelsPair, IChannelLevels
    {
        /// <summary>
        /// Creates a <see cref="ResultsHub"/>.
        /// </summary>
        public ResultsHub()
        {
            this.pixelStretch = new PixelStretchModel();
            this.colourBalance = new ColourBalanceSettings();
        }

        #region IChannelLevels Members
        // See inherited interface documentation.
        public ILevelsEditor PixelStretch
        {
            get
            {
                return this.pixelStretch;
            }
        }
        // See inherited interface documentation.
        IMutableLevels IChannelLevels.Levels
        {
            get
            {
                return this.pixelStretch;
            }
        }
        // See inherited interface documentation.
        public ColourBalancer ColourBalance
        {
            get
            {
                return this.colourBalance;
            }
        }
        // See inherited interface documentation.
        IColourBalanceView IChannelLevels.Channel
        {
            get
            {
                return this.colourBalance;
            }
        }
        #endregion

        #region Private fields

        private PixelStretchModel pixelStretch;
        private ColourBalanceSettings colourBalance;

        #endregion
    }
}
