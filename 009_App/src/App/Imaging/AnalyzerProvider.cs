namespace App.Imaging
{
    /// <summary>
    /// Provides the default <see cref="IChannelMixer"/>.
    /// </summary>
    public class AnalyzerProvider
    {
        /// <summary>
        /// Creates an <see cref="AnalyzerProvider"/>.
        /// </summary>
        public AnalyzerProvider()
        {}

        private static PixelAnalyzer analyzer = new PixelAnalyzer();

        /// <summary>
        /// Gets the container of the default <see cref="IChannelMixer"/>.
        /// </summary>
        public static IChannelMixer Analyzer
        {
            get
            {
                return analyzer;
            }
        }
    }
}
