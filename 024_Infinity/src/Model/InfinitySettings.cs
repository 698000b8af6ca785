/*
 * Gathers every application setting behind one object: the camera, exposure, demo cam, cooler,
 * image and stacking settings, plus four file-backed groups (FITS, advanced, hidden, FWHM) that
 * are given the Settings folder under the data directory. Before any of those groups is built, the
 * constructor splits a combined AppSettings.txt into one file per group. The per-mode block
 * (exposure, image, stacking) can be replaced as a whole from a mode config or from an XML file,
 * while factory reset touches only the four file-backed groups. Exposure and image settings are
 * exposed twice, once as the full interface and once as the narrower details type.
 */
using System;
using System.IO;
using System.Text;
using Ixsalin.Broadcasting;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace Infinity.Model
{
  /// <summary>
  ///   The infinity settings class
  /// </summary>
  public class InfinitySettings : SettingsBase<IInfinitySettingsDetails>, IInfinitySettingsEditor
  {
    /// <summary>
    /// Camera, cooler, stacking and the four file-backed groups are registered with AddChild;
    /// exposureSettings and imageSettings are not, and change only through SetFrom,
    /// SetExposureSettings and SetFromFile.
    /// </summary>
    private readonly CameraSettings cameraSettings;
    private readonly ExposureSettings exposureSettings;
    private readonly CoolerSettings coolerSettings;
    private readonly ImageSettings imageSettings;
    private readonly AstroImageStackerSettingsDetails stackingSettings;

    private readonly FITSSettings fitsSettings;
    private readonly AdvancedSettings advancedSettings;
    private readonly HiddenSettings hiddenSettings;
    private readonly FWHMSettings fullWidthHalfMaxSettings;

    /// <summary>
    ///   Creates an instance of this class
    /// </summary>
    /// <param name="dataDir">The data dir</param>
    /// <param name="camera">The artemis camera instance</param>
    /// <param name="demoCam">The demo cam instance</param>
    /// <param name="cameraSelector">The camera selector instance</param>
    /// <param name="imageStacker">The image stacker</param>
    /// <param name="imageFilters">The image filters</param>
    /// <param name="autoSaver">The auto saver</param>
    /// <param name="imageFilter">The image filter</param>
    /// <param name="imageHistogram">The image histogram</param>
    /// <param name="toolTipControl">The tooltip control</param>
    public InfinitySettings(string dataDir, ICamera2 camera, IDemoCam2 demoCam, ICameraSelector cameraSelector,
                            IAstroImageStacker imageStacker, IImageFiltersEditor imageFilters,
                            IAutoSaverEditor autoSaver, IImageFilter imageFilter, IImageHistogram imageHistogram, IToolTipControl toolTipControl)
    {
      string settingsDir = Path.Combine(dataDir, "Settings");
      // Runs before the FITS, advanced, hidden and FWHM settings are given settingsDir, so any
      // per-group files split out of AppSettings.txt already exist when those objects are created.
      this.CopyOldSettings(settingsDir);

      this.cameraSettings = this.AddChild(new CameraSettings(camera, cameraSelector));

      this.exposureSettings = new ExposureSettings(camera);
      this.DemoCamExposureSettings = new DemoCamExposureSettings(demoCam);
      this.coolerSettings = this.AddChild(new CoolerSettings(camera.CoolingControl));

      this.imageSettings = new ImageSettings(imageFilters);
      // The as cast yields null when the stacker is not an AstroImageStackerSettingsDetails, and
      // that null is then what AddChild receives and what StackingSettings returns.
      this.stackingSettings = this.AddChild(imageStacker as AstroImageStackerSettingsDetails);

      this.fitsSettings = this.AddChild(new FITSSettings(settingsDir));
      // exposureSettings must already exist here because the advanced settings receive that same
      // instance.
      this.advancedSettings = this.AddChild(new AdvancedSettings(settingsDir, imageStacker, imageFilters.ColourBalance,
                                                                 imageFilters.DisplayInfo, camera,
                                                                 toolTipControl, imageHistogram,
                                                                 this.exposureSettings));
      this.hiddenSettings = this.AddChild(new HiddenSettings(settingsDir, camera, demoCam, autoSaver));
      this.fullWidthHalfMaxSettings = this.AddChild(new FWHMSettings(settingsDir));

      //this is default setting for IR based cameras for now we must force this off until we resolve the artemis stalling problem with long exposures

      this.exposureSettings.AllowLongExposure.Value = false;
      // These two writes come after every child is built, so they override whatever values the
      // exposure settings held after construction.
      this.exposureSettings.UseExtraLongExposure.Value = false;
    }

    /// <summary>
    ///   Creates separate settings files
    /// </summary>
    /// <param name="settingsDir">The settings directory</param>
    private void CopyOldSettings(string settingsDir)
    {
      // Migration runs only while the combined file exists; it is deleted after splitting, so
      // later starts return here at once.
      string appSettingsFile = Path.Combine(settingsDir, "AppSettings.txt");
      if (!File.Exists(appSettingsFile))
      {
        return;
      }

      // Each group is extracted separately and skipped if its own file already exists.
      // AppSettings.txt is deleted afterwards even when a group's block was not found, so such a
      // block is not carried over.
      this.CopyOldSettings(settingsDir, appSettingsFile, "AdvancedSettings");
      this.CopyOldSettings(settingsDir, appSettingsFile, "FITSSettings");
      this.CopyOldSettings(settingsDir, appSettingsFile, "FWHMSettings");
      this.CopyOldSettings(settingsDir, appSettingsFile, "HiddenSettings");
      File.Delete(appSettingsFile);
    }

    /// <summary>
    ///   Creates settings for the given class name
    /// </summary>
    /// <param name="settingsDir">The settings directory</param>
    /// <param name="appSettingsFile">The app settings file</param>
    /// <param name="className">The child classname</param>
    private void CopyOldSettings(string settingsDir, string appSettingsFile, string className)
    {
      // For example className "FITSSettings" writes settingsDir\FITSSettings.txt from the lines
      // between <FITSSettings> and </FITSSettings>.
      string outFile = Path.Combine(settingsDir, string.Format("{0}.txt", className));
      // An existing per-group file wins; the old block is never merged over it.
      if (File.Exists(outFile))
      {
        return;
      }

      StringBuilder sb = new StringBuilder();
      using (StreamReader input = new StreamReader(appSettingsFile))
      {
        // The first line of the combined file is copied unchanged as the head of every extracted
        // file.
        sb.AppendLine(input.ReadLine());

        string startOfClass = string.Format("<{0}>", className);
        string endOfClass = string.Format("</{0}>", className);

        bool started = false;
        bool ended = false;
        // Lines before the start tag are dropped; the start line and every following line up to
        // and including the first later line containing the end tag are kept; the rest are read
        // and ignored. The end tag is looked for only on lines after the start line, and Contains
        // matches a tag anywhere in a line.
        while (!input.EndOfStream)
        {
          string current = input.ReadLine();

          if (!started)
          {
            if (current.Contains(startOfClass))
            {
              sb.AppendLine(current);
              started = true;
            }

            continue;
          }

          if (ended)
          {
            continue;
          }

          sb.AppendLine(current);
          if (current.Contains(endOfClass))
          {
            ended = true;
          }
        }

        // Without an end tag the collected lines are discarded and no file is written.
        if (!ended)
        {
          return;
        }

        // Opened for append, but only reached when the file did not exist; WriteLine adds one more
        // newline after the block's own trailing one.
        using (StreamWriter output = new StreamWriter(outFile, true))
        {
          output.WriteLine(sb.ToString());
        }
      }
    }

    /// <summary>
    ///   Resets to factory settings
    /// </summary>
    public void ResetToFactorySettings()
    {
      // Camera, cooler, exposure, image and stacking settings keep their values here; the per-mode
      // values are reset by InfinitySettingsControl.ResetToFactorySettings.
      this.fitsSettings.ResetToFactorySettings();
      this.advancedSettings.ResetToFactorySettings();
      this.fullWidthHalfMaxSettings.ResetToFactorySettings();
      this.hiddenSettings.ResetToFactorySettings();
    }

    /// <summary>
    ///   Sets the from the given config
    /// </summary>
    /// <param name="config">The config</param>
    public void SetFrom(IInfinityModeSettingsDetails config)
    {
      // Replaces only the per-mode block from a mode config; camera, cooler and the file-backed
      // groups are left alone.
      this.exposureSettings.SetFrom(config.ExposureSettings);
      this.imageSettings.SetFrom(config.ImageSettings);
      this.stackingSettings.SetFrom(config.StackingSettings);
    }

    /// <summary>
    ///   Sets from the given details
    /// </summary>
    /// <param name="details">The details</param>
    void IInfinitySettingsEditor.SetFrom(IInfinitySettingsDetails details)
    {
      // Explicit implementation that routes the common-details overload of IInfinitySettingsEditor
      // to the SettingsBase SetFrom.
      base.SetFrom(details);
    }

    /// <summary>
    ///   Sets the exposure settings
    /// </summary>
    /// <param name="details">The details</param>
    public void SetExposureSettings(IExposureSettingsDetails details)
    {
      this.exposureSettings.SetFrom(details);
    }

    /// <summary>
    ///   Sets from the given File
    /// </summary>
    /// <param name="file">The file name</param>
    /// <param name="setExposureSettings">true if we should set the exposure settings</param>
    /// <param name="setStackingSettings">true if we should set the stacking settings</param>
    public void SetFromFile(string file, bool setExposureSettings, bool setStackingSettings)
    {
      InfinityModeSettingsDetails details = new InfinityModeSettingsDetails();

      // The file must have a Settings root readable as InfinityModeSettingsDetails. On failure
      // only binning and exposure are reset, to 1 and 1.0 seconds, and neither flag is consulted;
      // image settings are never taken from the file.
      bool success = XMLHelper.ReadFromXML(typeof (InfinityModeSettingsDetails), file, "Settings", details);
      if (!success)
      {
        this.exposureSettings.Binning.Value.Value = 1;
        this.exposureSettings.ExposureSecs.Value.Value = 1.0;
        return;
      }

      if (setExposureSettings)
      {
        this.SetExposureSettings(details.ExposureSettings);
      }

      if (setStackingSettings)
      {
        this.stackingSettings.SetFrom(details.StackingSettings);
      }
    }

    #region Implementation of IInfinitySettings

    /// <summary>
    ///   Gets the camera settings
    /// </summary>
    public ICameraSettings CameraSettings
    {
      get { return this.cameraSettings; }
    }

    /// <summary>
    ///   Gets the exposure settings
    /// </summary>
    public IExposureSettings ExposureSettings
    {
      get { return this.exposureSettings; }
    }

    /// <summary>
    ///   Gets the demo cam exposure settings
    /// </summary>
    public IDemoCamExposureSettings DemoCamExposureSettings { get; private set; }

    /// <summary>
    /// Explicit because the public ExposureSettings returns the fuller IExposureSettings type; both
    /// return the same object.
    /// </summary>
    IExposureSettingsDetails IInfinityModeSettingsDetails.ExposureSettings
    {
      get { return this.exposureSettings; }
    }

    /// <summary>
    ///   Gets the cooler settings
    /// </summary>
    public ICoolerSettings CoolerSettings
    {
      get { return this.coolerSettings; }
    }

    /// <summary>
    ///   Gets the image settings
    /// </summary>
    public IImageSettings ImageSettings
    {
      get { return this.imageSettings; }
    }

    /// <summary>
    /// Same pattern as the exposure property: one imageSettings object serves both interfaces.
    /// </summary>
    IImageSettingsDetails IInfinityModeSettingsDetails.ImageSettings
    {
      get { return this.imageSettings; }
    }

    /// <summary>
    ///   Gets the stacking settings
    /// </summary>
    public IAstroImageStackerSettingsDetails StackingSettings
    {
      get { return this.stackingSettings; }
    }

    /// <summary>
    ///   Gets the fits settings
    /// </summary>
    public IFITSSettings FITSSettings
    {
      get { return this.fitsSettings; }
    }

    /// <summary>
    ///   Gets the advanced settings
    /// </summary>
    public IAdvancedSettings AdvancedSettings
    {
      get { return this.advancedSettings; }
    }

    /// <summary>
    ///   Gets the hidden settings
    /// </summary>
    public IHiddenSettings HiddenSettings
    {
      get { return this.hiddenSettings; }
    }

    /// <summary>
    ///   Gets the flux settings
    /// </summary>
    public IFWHMSettings FullWidthHalfMaxSettings
    {
      get { return this.fullWidthHalfMaxSettings; }
    }

    /// <summary>
    ///   Gets the exposure time
    /// </summary>
    public TimeSpan ExposureTime
    {
      // Converts the stored seconds, e.g. 2.5 becomes a TimeSpan of 2.5 seconds.
      get { return TimeSpan.FromSeconds(this.exposureSettings.ExposureSecs.Value.Value); }
    }

    /// <summary>
    ///   Gets the image control settings
    /// </summary>
    public IImageControlSettings ImageControlSettings
    {
      get { return this.advancedSettings.ImageControlSettings; }
    }

    #endregion
  }
}
