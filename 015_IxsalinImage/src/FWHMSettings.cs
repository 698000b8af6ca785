/*
 * Persists a single setting, the FWHM full-screen mode, in FWHMSettings.txt inside the given path;
 * it starts Off and ResetToFactorySettings returns it to Off.
 */
using Ixsalin.Core;
using System.IO;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class FWHMSettings : BaseSimpleUpdatable, IFWHMSettings
    {
        #region Constructors

        public FWHMSettings(string settingsFile)
        {
            FullScreen = new SmartHandler<FWHMFullScreenMode>(FWHMFullScreenMode.Off);
            
            AddSaveFile(Path.Combine(settingsFile, "FWHMSettings.txt"), true);
        }

        #endregion Constructors

        #region Public Methods

        public void ResetToFactorySettings()
        {
            FullScreen.Value = FWHMFullScreenMode.Off;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Set only in the constructor; callers change the mode through the handler's Value.
        /// </summary>
        public ISetableSmartHandler<FWHMFullScreenMode> FullScreen { get; private set; }

        #endregion Public Properties
    }
}
