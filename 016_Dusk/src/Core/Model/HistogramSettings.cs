using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Both axes start as Normal.
    /// </summary>
    public class HistogramSettings : IHistogramSettings
    {

        public HistogramSettings()
        {

            this.XAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Normal);
            this.YAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Normal);

        }

        /// <summary>
        /// Reset to "default" factory settings.
        /// </summary>
        public void ResetToFactorySettings()
        {
            // Resets both axes to Normal, the same values the constructor sets.
            this.XAxisType.Value = HistogramAxisType.Normal;
            this.YAxisType.Value = HistogramAxisType.Normal;
        }

        public ISetableSmartHandler<Ixsalin.Image.HistogramAxisType> XAxisType { get; private set; }
        public ISetableSmartHandler<Ixsalin.Image.HistogramAxisType> YAxisType { get; private set; }

    }

}
