/*
 * Holds the FWHM full-screen mode, starting at Off. The setter passes the field by reference,
 * together with the new value, to the base class's UpdateStruct.
 */
namespace Ixsalin.Core
{
    using App.Imaging;
    using System.Runtime.CompilerServices;

    public class FullWidthHalfMaxSettings : SettingsBase<IFullWidthHalfMaxSettingsDetails>, IFullWidthHalfMaxSettings, IFullWidthHalfMaxSettingsDetails, ISettings
    {
        private FWHMFullScreenMode fullScreen = FWHMFullScreenMode.Off;

        public FWHMFullScreenMode FullScreen
        {
            get
            {
                return this.fullScreen;
            }
            set
            {
                bool changed = UpdateStruct<FWHMFullScreenMode>(ref this.fullScreen, value, null);
            }
        }
    }
}
