/*
 * Persists the selected SettingsMode in Configs/Details.txt and keeps one settings object of type
 * T per mode in Configs/<mode>/Settings.txt. Construction reads the mode (defaulting to Finder),
 * then that mode's settings. If reading fails, it falls back to the factory preset for the mode
 * and writes it out. Setting Mode reloads for the new mode and raises Updated. SetCurrent saves
 * immediately, and shutdown writes both files.
 */
using System.IO;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SettingsManager<T> : SettingsBase<ISettingsManagerDetails>, ISettingsManager<T>
    {
        private const string XnSettingsManager = "SettingsManager";
        private const string XnSettings = "Settings";

        private string configFolder;
        private string configFile;
        private ISettingsFactory<T> factory;

        private SettingsMode mode;

        private T current;

        public SettingsManager(string dataDir, ISettingsFactory<T> factory)
        {
            this.factory = factory;
            this.configFolder = Path.Combine(dataDir, "Configs");
            this.configFile = Path.Combine(this.configFolder, "Details.txt");

            mode = SettingsMode.Finder;

            Load();
        }

        protected override void DoShutdown()
        {
            Save(true);
        }

        private void Load()
        {
            var details = new SettingsManagerDetails();
            // If the read fails, mode keeps the Finder value set by the constructor.
            if (XMLHelper.ReadFromXML(typeof(ISettingsManagerDetails), configFile, XnSettingsManager, details))
            {
                mode = details.Mode;
            }
            LoadConfig();
        }
        private bool LoadConfig()
        {
            var cfg = GetConfigPath(mode);
            var def = factory.CreateDefault();
            // On success the filled default becomes current. On failure the factory preset for the
            // mode replaces it and is saved at once, so the next load finds a file.
            if (XMLHelper.ReadFromXML(typeof(T), cfg, XnSettings, def))
            {
                this.current = def;

                return true;
            }
            else
            {
                current = factory.CreatePreset(mode);
                SaveConfig();
                return false;
            }
        }
        private void Save(bool saveCurrent)
        {
            // The manager itself is written as ISettingsManagerDetails, the same type Load reads
            // back into a SettingsManagerDetails.
            XMLHelper.SaveToXML(typeof(ISettingsManagerDetails), configFile, XnSettingsManager, this, false);

            if (saveCurrent)
            {
                SaveConfig();
            }
        }
        private void SaveConfig()
        {
            var cfg = GetConfigPath(mode);
            XMLHelper.SaveToXML(typeof(T), cfg, XnSettings, current, false);
        }

        public void SetCurrent(T value)
        {
            current = value;
            SaveConfig();
        }

        private void SetMode(SettingsMode value)
        {
            // Setting the same mode returns early: no reload and no event.
            if (mode == value) return;

            mode = value;

            // The new mode's settings are loaded or created before Updated fires, so listeners see
            // a Current that matches Mode.
            LoadConfig();

            FireUpdated();
        }
        private string GetConfigPath(SettingsMode mode)
        {
            // For example, mode Finder gives dataDir/Configs/Finder/Settings.txt.
            return Path.Combine(configFolder, mode.ToString(), string.Format("Settings.txt"));
        }


        public SettingsMode Mode
        {
            get { return mode; }
            set { SetMode(value); }
        }
        public T Current
        {
            get { return current; }
        }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SettingsManagerDetails : ISettingsManagerDetails
    {
        public SettingsManagerDetails()
        {
            Mode = SettingsMode.Finder;
        }

        public SettingsMode Mode { get; set; }
    }
}
