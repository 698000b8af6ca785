using Ixsalin.Core.Control;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Builds a settings editor with an exposure-time item and a binning item, each keyed by its
    /// property name. Both items get an enabled function that always returns false, so they are
    /// shown but disabled.
    /// </summary>
    public class DemoCamExposureSettingsVM : SettingsEditor
    {
        public DemoCamExposureSettingsVM(IDemoCamExposureSettings settings)
            : base(settings, false)
        {
            string exposureTime = Tools.GetPropertyName(() => settings.ExposureTime);
            string binning = Tools.GetPropertyName(() => settings.Binning);

            AddSmartRangeTimeSpanItem(exposureTime, exposureTime, settings.ExposureTime);
            AddSmartRangeIntItem(binning, "Binning", settings.Binning);

            SetEnabledFunction(exposureTime, () => false );
            SetEnabledFunction(binning, () => false );
        }
    }
}
