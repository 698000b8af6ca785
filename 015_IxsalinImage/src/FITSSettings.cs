/*
 * Keeps two persisted settings, whether to use a file prefix and the prefix text, as smart
 * handlers registered with a save file named FITSSettings.txt in the given data directory.
 */
using Ixsalin.Core;
using System;
using System.IO;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class FITSSettings : BaseSimpleUpdatable, IFITSSettings
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="FITSSettings"/> class.
        /// </summary>
        /// <param name="dataDir"></param>
        public FITSSettings(string dataDir)
        {
            UseFilePrefix = new SmartHandler<bool>(false);
            FilePrefix = new SmartHandler<string>(string.Empty);

            AddSaveFile(Path.Combine(dataDir, "FITSSettings.txt"), true);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Restores the same defaults the constructor assigns: prefix off and an empty prefix text.
        /// </summary>
        public void ResetToFactorySettings()
        {
            UseFilePrefix.Value = false;
            FilePrefix.Value = String.Empty;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The setter is private, so callers change the value through the handler and never replace
        /// the handler itself.
        /// </summary>
        public ISetableSmartHandler<bool> UseFilePrefix { get; private set; }

        public ISetableSmartHandler<string> FilePrefix { get; private set; }

        #endregion Public Properties
    }
}
