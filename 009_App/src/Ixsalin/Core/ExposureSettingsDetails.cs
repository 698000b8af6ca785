/*
 * Stores default exposure and binning values, both 1.0, each held in an NmrSettings and exposed as
 * IValueHolder. The value 1.0 is also present in both choice lists of ExposureSettings.
 */
namespace Ixsalin.Core
{
    using App.Imaging;

    public class ExposureSettingsDetails : SettingsDetailsBase<IExposureSettingsDetails>, IExposureSettingsDetails
    {
        private NmrSettings exposureSecs;
        private NmrSettings binning;

        public ExposureSettingsDetails()
        {
            this.exposureSecs = new NmrSettings(1.0);
            this.binning = new NmrSettings(1.0);
        }

        public IValueHolder ExposureSecs
        {
            get
            {
                return this.exposureSecs;
            }
        }

        public IValueHolder Binning
        {
            get
            {
                return this.binning;
            }
        }
    }
}
