using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Both axes start as Percentage.
    /// </summary>
    public class HistogramSettings : IHistogramSettings
    {

        public HistogramSettings()
        {

            this.XAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Percentage);
            this.YAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Percentage);

        }

        /// <summary>
        /// Reset to "default" factory settings.
        /// </summary>
        public void ResetToFactorySettings()
        {
            // Resets both axes to Percentage, the same values the constructor sets.
            this.XAxisType.Value = HistogramAxisType.Percentage;
            this.YAxisType.Value = HistogramAxisType.Percentage;
        }

        public ISetableSmartHandler<Ixsalin.Image.HistogramAxisType> XAxisType { get; private set; }
        public ISetableSmartHandler<Ixsalin.Image.HistogramAxisType> YAxisType { get; private set; }

    }

}
