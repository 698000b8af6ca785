/*
 * Keeps one stored copy of the per-mode settings for each of Finder and Video and swaps
 * them into the live settings object as the mode changes. Each copy starts from its preset and is
 * then overwritten by its file at settingsDir\<Mode>\Settings.txt, after the old Settings.txt and
 * Configs folder in the data directory are migrated. Switching mode first writes the live values
 * into the previous mode's copy and file, then applies the new mode's copy; camera connection
 * re-applies the current copy, and shutdown writes the live values to the current mode's file.
 */
using System.Collections.Generic;
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using System.Windows;

namespace Infinity.Model
{
  /// <summary>
  /// The infinity settings control
  /// </summary>
  public class InfinitySettingsControl : BaseListener, IInfinitySettingsControl
  {
    private const string XnSettings = "Settings";

    private IInfinitySettingsEditor settings;

    private string settingsDir;
    private string appSettingsPath;
    private string oldSettingsPath;
    private string oldConfigPath;

    private ICamera2 camera;
    /// <summary>
    /// Holds only Finder and Video; any other mode value, such as Replay, finds no entry, so it is
    /// neither loaded, applied nor saved.
    /// </summary>
    private Dictionary<SettingsMode, InfinityModeSettingsDetails> modeSettings;
    private SmartHandler<SettingsMode> mode;

    /// <summary>
    /// Creates an instance of this class
    /// </summary>
    /// <param name="dataDir">The data directory</param>
    /// <param name="settings">The general settings</param>
    /// <param name="camera">The active camera</param>
    public InfinitySettingsControl(string dataDir, IInfinitySettingsEditor settings, ICamera2 camera)
    {
      this.settings = settings;
      this.camera = camera;

      this.settingsDir = Path.Combine(dataDir, XnSettings);
      Tools.CreateDirectory(this.settingsDir);

      this.appSettingsPath = Path.Combine(this.settingsDir, "AppSettings.txt");
      this.oldSettingsPath = Path.Combine(dataDir, "Settings.txt");
      this.oldConfigPath = Path.Combine(dataDir, "Configs");

      this.modeSettings = new Dictionary<SettingsMode, InfinityModeSettingsDetails>();
      // Presets are filled in before Load so that a missing or unreadable mode file leaves that
      // mode at its preset.
      this.modeSettings.Add(SettingsMode.Finder, new InfinityModeSettingsDetails(InfinityModeSettingsFactory.App.CreatePreset(SettingsMode.Finder)));
      this.modeSettings.Add(SettingsMode.Video, new InfinityModeSettingsDetails(InfinityModeSettingsFactory.App.CreatePreset(SettingsMode.Video)));

      // Loaded before the long exposure flags are forced off below, so no mode file turns them on.
      this.Load();

      foreach (InfinityModeSettingsDetails modeDetails in this.modeSettings.Values)
      {
        //this is default setting for IR based cameras for now we must force this off until we resolve the artemis stalling problem with long exposures

        modeDetails.ExposureSettings.AllowLongExposure.Value = false;
        modeDetails.ExposureSettings.UseExtraLongExposure.Value = false;
      }

      // The mode starts at Finder, matching the Finder copy applied to the live settings after
      // loading.
      this.mode = new SmartHandler<SettingsMode>(SettingsMode.Finder);

      settings.SetFrom(this.modeSettings[SettingsMode.Finder]);

      this.AddListen(this.modeSettings[SettingsMode.Finder].ImageSettings.AutoRange, this.OnFinderAutoRangeChanged, false);
      this.AddListen(camera.Connection.IsConnected, this.OnCameraConnected, false);
      this.AddListen(this.mode, this.OnModeChanged, false);
      this.AddAction(this.settings.AdvancedSettings.ResetAllSettings, this.ResetToFactorySettings);
    }

    /// <summary>
    /// Shutdown
    /// </summary>
    protected override void DoShutdown()
    {
      this.Save();
    }

    private void OnFinderAutoRangeChanged()
    {
      
    }

    /// <summary>
    /// Loads the settings
    /// </summary>
    private void Load()
    {
      if (File.Exists(this.oldSettingsPath))
      {
        InfinitySettingsDetails oldDetails = new InfinitySettingsDetails();

        bool success = XMLHelper.ReadFromXML(typeof(IInfinitySettingsDetails), this.oldSettingsPath, XnSettings, oldDetails);
        if (success)
        {
          // The cast picks the common-details overload of SetFrom, since InfinitySettingsDetails
          // implements both details interfaces.
          this.settings.SetFrom((IInfinitySettingsDetails)oldDetails);
        }

        // Deleted even when reading failed, in which case its values are not applied.
        File.Delete(this.oldSettingsPath);
      }

      if (Directory.Exists(this.oldConfigPath))
      {
        // Old config files are moved into settingsDir, the old folder is removed and any copied
        // Details.txt is discarded.
        Tools.CopyDirectory(this.oldConfigPath, this.settingsDir, true, true);
        Directory.Delete(this.oldConfigPath, true);

        string detailsPath = Path.Combine(this.settingsDir, "Details.txt");
        if (File.Exists(detailsPath))
        {
          File.Delete(detailsPath);
        }
      }

      foreach (KeyValuePair<SettingsMode, InfinityModeSettingsDetails> keyValue in this.modeSettings)
      {
        string path = this.GetModePath(keyValue.Key);

        InfinityModeSettingsDetails details = new InfinityModeSettingsDetails();

        // A failed read leaves the stored copy as it was.
        bool success = XMLHelper.ReadFromXML<InfinityModeSettingsDetails>(path, XnSettings, details);
        if (success)
        {
          keyValue.Value.SetFrom(details);
        }
      }
    }

    /// <summary>
    /// Saves the settings
    /// </summary>
    private void Save()
    {
      InfinityModeSettingsDetails details;
      if(this.modeSettings.TryGetValue(this.mode.Value, out details))
      {
        // Writes the live settings object, not the stored copy, to the current mode's file; the
        // lookup only checks that the mode has an entry.
        XMLHelper.SaveToXML<IInfinityModeSettingsDetails>(this.GetModePath(this.mode.Value), XnSettings, this.settings);
      }
    }

    /// <summary>
    /// On mode changed
    /// </summary>
    private void OnModeChanged()
    {
      InfinityModeSettingsDetails lastDetails;
      if (this.modeSettings.TryGetValue(this.mode.Prev, out lastDetails))
      {
        // The previous mode's values must be captured before the new mode's copy overwrites the
        // live settings, otherwise the changes made in that mode would be lost.
        lastDetails.SetFrom(this.settings);
        XMLHelper.SaveToXML<IInfinityModeSettingsDetails>(this.GetModePath(this.mode.Prev), XnSettings, lastDetails);
      }

      InfinityModeSettingsDetails details;
      if (this.modeSettings.TryGetValue(this.mode.Value, out details))
      {
        this.settings.SetFrom(details);
      }
    }

    /// <summary>
    /// On camera connected
    /// </summary>
    private void OnCameraConnected()
    {
      // The listener also fires on disconnect, which is ignored.
      if (!this.camera.Connection.IsConnected.Value)
      {
        return;
      }

      InfinityModeSettingsDetails details;
      if (this.modeSettings.TryGetValue(this.mode.Value, out details))
      {
        this.settings.SetFrom(details);
      }
    }

    #region Implementation of IInfinitySettingsControl
    /// <summary>
    /// Resets to the factory settings
    /// </summary>
    public void ResetToFactorySettings()
    {
      this.settings.ResetToFactorySettings();

      // Each stored copy is reset to its preset in memory, but Save rewrites only the current
      // mode's file; other modes' files keep their old values until that mode is left again
      // through OnModeChanged.
      foreach (KeyValuePair<SettingsMode, InfinityModeSettingsDetails> keyValue in this.modeSettings)
      {
        keyValue.Value.SetFrom(InfinityModeSettingsFactory.App.CreatePreset(keyValue.Key));
      }

      InfinityModeSettingsDetails details;
      if (this.modeSettings.TryGetValue(this.mode.Value, out details))
      {
        this.settings.SetFrom(details);
      }

      this.Save();
    }

    #endregion

    private string GetModePath(SettingsMode mode)
    {
      // The enum name forms the folder, e.g. Guide gives settingsDir\Guide\Settings.txt.
      return Path.Combine(this.settingsDir, mode.ToString(), "Settings.txt");
    }

    #region Implementation of IInfinitySettingsControl

    /// <summary>
    /// Gets the settings
    /// </summary>
    public IInfinitySettings Settings
    {
      get { return this.settings; }
    }

    /// <summary>
    /// Gets the setable mode
    /// </summary>
    public ISetableSmartHandler<SettingsMode> Mode
    {
      get { return this.mode; }
    }

    #endregion
  }
}
