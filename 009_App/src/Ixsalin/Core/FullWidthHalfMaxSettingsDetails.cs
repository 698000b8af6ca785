/*
 * Default-value holder for the FWHM settings; FullScreen starts at Off, matching the live settings
 * class.
 */
namespace Ixsalin.Core
{
    using App.Imaging;

    public class FullWidthHalfMaxSettingsDetails : SettingsDetailsBase<IFullWidthHalfMaxSettingsDetails>, IFullWidthHalfMaxSettingsDetails
    {
        public FullWidthHalfMaxSettingsDetails()
        {
            this.FullScreen = FWHMFullScreenMode.Off;
        }

        public FWHMFullScreenMode FullScreen
        {
            get;
            set;
        }
    }
}
