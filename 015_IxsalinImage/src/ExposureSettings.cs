/*
 * Adapts one camera's exposure controls into a settings object. Three fixed exposure lists (short,
 * long and extra long), built once in the static constructor, become per-instance list ranges. The
 * two long-exposure flags pick which one the ExposureSecs holder uses. Exposure seconds are kept
 * in sync with the camera's TimeSpan exposure in both directions. The binning value mirrors X
 * binning into Y. Most of the other options are live pass-throughs to the camera's own option
 * handlers, re-read on every get.
 */
namespace Ixsalin.Image
{
  using System;
  using System.Reflection;

  using Ixsalin.Core;

  [Obfuscation(Exclude = true, Feature = "renaming")]
  public class ExposureSettings : BaseListener, IExposureSettings, IExposureSettingsDetails
  {
    #region Exposure times

    private static IArray<double> ExposureValues;
    private static IArray<double> LongExposureValues;
    private static IArray<double> ExtraLongExposureValues;
    private static IArray<double> BinningValues;

    /// <summary>
    /// The shared time variable carries over from list to list, so each longer list continues where
    /// the previous one stopped. Short: 7 fixed values, then 1.5 to 10 in 0.5 s steps, 11 to 20 in
    /// 1 s, 25 to 50 in 5 s, and 60 to 120 in 10 s, which is 48 values. Long adds 140 to 300 in 20
    /// s and 330 to 600 in 30 s, which is 67 values. Extra long adds 660 to 3600 in 60 s, which is
    /// 117 values.
    /// </summary>
    static ExposureSettings()
    {
      BinningValues = new RawArray<double>(new double[] { 1, 2, 4, 8 });

      // Exposures
      var exposures = new SimpleArray<double>();
      exposures.Add(0.001); // 1ms
      exposures.Add(0.005); // 5ms
      exposures.Add(0.01); // 10ms
      exposures.Add(0.05); // 50ms
      exposures.Add(0.1); // 100ms
      exposures.Add(0.5); // 500ms
      exposures.Add(1); // 1sec

      var time = 1.0;

      // 500ms
      for (int i = 0; i < 18; ++i)
      {
        time += 0.5;
        exposures.Add(time);
      }

      // 1sec
      for (int i = 0; i < 10; ++i)
      {
        time += 1.0;
        exposures.Add(time);
      }

      // 5sec      
      for (int i = 0; i < 6; ++i)
      {
        time += 5;
        exposures.Add(time);
      }

      // 10sec
      for (int i = 0; i < 7; ++i)
      {
        time += 10;
        exposures.Add(time);
      }
      ExposureValues = exposures;

      //Long Exposures
      var longExposures = new SimpleArray<double>();
      // The long list is a superset of the short one. Its first 48 entries are the same values, so
      // an exposure picked from the short list is still present after switching.
      foreach (var exposure in exposures)
      {
        longExposures.Add(exposure);
      }

      // 20
      for (int i = 0; i < 9; ++i)
      {
        time += 20;
        longExposures.Add(time);
      }

      // 30sec
      for (int i = 0; i < 10; ++i)
      {
        time += 30;
        longExposures.Add(time);
      }

      LongExposureValues = longExposures;

      //Extra Long Exposures
      var extraLongExposures = new SimpleArray<double>();
      foreach (var exposure in longExposures)
      {
        extraLongExposures.Add(exposure);
      }

      // 60 sec
      for (int i = 0; i < 50; ++i)
      {
        time += 60;
        extraLongExposures.Add(time);
      }
      
      ExtraLongExposureValues = extraLongExposures;
    }

    #endregion

    private ICamera2 camera;
    private ICameraSpecificOptions cameraSpecificOptions;

    public ExposureSettings(ICamera2 camera)
    {
      this.camera = camera;
      this.cameraSpecificOptions = camera.CameraSpecificOptions;

      // HasCamera refers to the connection's own IsConnected handler rather than a copy, so it
      // follows connect and disconnect changes.
      this.HasCamera = camera.Connection.IsConnected;

      this.AllowLongExposure = new SmartHandler<Boolean>(ExposureSettingsDetails.AllowLongExposureDefault);
      this.UseExtraLongExposure = new SmartHandler<Boolean>(ExposureSettingsDetails.UseExtraLongExposureDefault);

      // Each instance builds its own range objects from the shared static lists. Switching lists
      // later only swaps which of these three ranges the holder uses.
      this.shortExposures = SmartRangeDouble.CreateList(ExposureValues.CreateArray());
      this.longExposures = SmartRangeDouble.CreateList(LongExposureValues.CreateArray());
      this.extraLongExposures = SmartRangeDouble.CreateList(ExtraLongExposureValues.CreateArray());
      this.exposureSecs = new SmartRangeDoubleHolder(this.CreateExposureTimes());

      // These two listeners form a two-way bridge that converts between seconds and TimeSpan. For
      // example, choosing 2.5 in ExposureSecs sets the camera to 2500 ms, and a camera change to
      // 30 s sets ExposureSecs to 30.
      this.AddListen(this.exposureSecs.Value, () =>
      {
        camera.ExposureTime.Value.Value = TimeSpan.FromSeconds(this.exposureSecs.Value.Value);
      });
      this.AddListen(camera.ExposureTime.Value, () =>
      {
        this.exposureSecs.Value.Value = camera.ExposureTime.Value.Value.TotalSeconds;
      });

      // Toggling either flag re-selects the exposure list through AssertExposureTimes.
      this.AddListen(this.AllowLongExposure, this.AssertExposureTimes);
      this.AddListen(this.UseExtraLongExposure, this.AssertExposureTimes);

      // Binning is the camera's XBin range itself. Every XBin change is written to YBin, which
      // keeps binning square when it is set through this class.
      this.Binning = camera.XBin;
      this.AddListen(camera.XBin.Value, () =>
      {
        camera.YBin.Value.Value = camera.XBin.Value.Value;
      });
    }
    public void SetFrom(IExposureSettingsDetails details)
    {
      // The exposure range follows these two flags, so they are copied before the exposure.
      this.AllowLongExposure.Value = details.AllowLongExposure.Value;
      this.UseExtraLongExposure.Value = details.UseExtraLongExposure.Value;
      this.ExposureSecs.Value.Value = details.ExposureSecs.Value.Value;
      this.Binning.Value.Value = details.Binning.Value.Value;

      this.Preset.Value = details.Preset.Value;
      this.Gain.Value.Value = details.Gain.Value.Value;
      this.Offset.Value.Value = details.Offset.Value.Value;

      this.Preview.Value = details.Preview.Value;
      this.DarkMode.Value = details.DarkMode.Value;
      this.CDC.Value = details.CDC.Value;
      this.PadData.Value = details.PadData.Value;
      this.HDRMode.Value = details.HDRMode.Value;
    }
    /// <summary>
    /// SetFrom reuses the existing holder instead of replacing it, so the ExposureSecs reference
    /// handed out earlier keeps working after the list changes.
    /// </summary>
    private void AssertExposureTimes()
    {
      this.exposureSecs.SetFrom(this.CreateExposureTimes());
    }
    /// <summary>
    /// UseExtraLongExposure only matters when AllowLongExposure is true. For example, Allow=false
    /// with Extra=true still gives the short list, which tops out at 120 s.
    /// </summary>
    private ISmartRangeDouble CreateExposureTimes()
    {
      if (this.AllowLongExposure.Value)
      {
        if (this.UseExtraLongExposure.Value)
        {
          return this.extraLongExposures;
        }
        return this.longExposures;
      }
      return this.shortExposures;
    }

    public ISmartHandler<Boolean> HasCamera
    {
      get;
      private set;
    }
    private SmartRangeDoubleHolder exposureSecs;
    public ISmartRangeDouble ExposureSecs
    {
      get { return exposureSecs; }
    }
    public ISmartRangeInt Binning
    {
      get;
      private set;
    }

    /// <summary>
    /// The Has and value properties from here on read the camera's option objects on each access.
    /// They hold no state of their own, and a Has flag tells whether the matching value applies to
    /// the current camera.
    /// </summary>
    public ISmartHandler<Boolean> HasPreset
    {
      get { return this.cameraSpecificOptions.GOPresetMode.HasOption; }
    }
    public ISetableSmartHandler<ushort> Preset
    {
      get { return this.cameraSpecificOptions.GOPresetMode.Value; }
    }

    public ISmartHandler<Boolean> HasGain
    {
      get { return this.cameraSpecificOptions.CustomGain.HasOption; }
    }
    public ISmartRangeInt Gain
    {
      get { return this.cameraSpecificOptions.CustomGain.Value; }
    }

    public ISmartHandler<Boolean> HasOffset
    {
      get { return this.cameraSpecificOptions.CustomOffset.HasOption; }
    }
    public ISmartRangeInt Offset
    {
      get { return this.cameraSpecificOptions.CustomOffset.Value; }
    }

    public ISmartHandler<Boolean> HasPreview
    {
      get { return this.camera.PreviewModeControl.HasPreview; }
    }
    public ISetableSmartHandler<Boolean> Preview
    {
      get { return this.camera.PreviewModeControl.Preview; }
    }

    public ISmartHandler<Boolean> HasDarkMode
    {
      get { return this.camera.DarkModeControl.CanControl; }
    }
    public ISetableSmartHandler<Boolean> DarkMode
    {
      get { return this.camera.DarkModeControl.DarkMode; }
    }

    public ISmartHandler<Boolean> HasCDC
    {
      get { return this.camera.ColumnRepair.HasColumnRepair; }
    }
    public ISetableSmartHandler<Boolean> CDC
    {
      get { return this.camera.ColumnRepair.FixColumns; }
    }

    public ISmartHandler<Boolean> HasPadData
    {
      get { return this.camera.CameraSpecificOptions.PadData.HasOption; }
    }
    public ISetableSmartHandler<Boolean> PadData
    {
      get { return this.camera.CameraSpecificOptions.PadData.Value; }
    }
    public ISmartHandler<Boolean> HasEvenIllumination
    {
      get { return this.camera.CameraSpecificOptions.EvenIllumination.HasOption; }
    }
    public ISetableSmartHandler<Boolean> EvenIllumination
    {
      get { return this.camera.CameraSpecificOptions.EvenIllumination.Value; }
    }

    public ISmartHandler<Boolean> HasExposureSpeed
    {
      get { return this.camera.CameraSpecificOptions.ExposureSpeed.HasOption; }
    }
    public ISetableSmartHandler<ushort> ExposureSpeed
    {
      get { return this.camera.CameraSpecificOptions.ExposureSpeed.Value; }
    }

    public ISmartHandler<Boolean> HasBitSendMode
    {
      get { return this.camera.CameraSpecificOptions.BitSendMode.HasOption; }
    }
    public ISetableSmartHandler<CameraSpecificOptionsBitSendMode> BitSendMode
    {
      get { return this.camera.CameraSpecificOptions.BitSendMode.Value; }
    }

    public ISmartHandler<Boolean> HasHDRMode
    {
      get { return this.camera.CameraSpecificOptions.HDRMode.HasOption; }
    }
    public ISetableSmartHandler<CameraSpecificOptionsHDRMode> HDRMode
    {
      get { return this.camera.CameraSpecificOptions.HDRMode.Value; }
    }

    #region Long exposures
    /// <summary>
    /// These are the three per-instance ranges built from the static lists. CreateExposureTimes
    /// picks among them.
    /// </summary>
    private ISmartRangeDouble shortExposures;
    private ISmartRangeDouble longExposures;
    private ISmartRangeDouble extraLongExposures;

    public ISetableSmartHandler<Boolean> AllowLongExposure
    {
      get;
      private set;
    }
    public ISetableSmartHandler<Boolean> UseExtraLongExposure
    {
      get;
      private set;
    }
    #endregion

    #region Sony IMX A3 V3

    /// <summary>
    /// Like the options above, the Sony IMX A3 V3 settings pass straight through to the
    /// camera-specific options.
    /// </summary>
    public ISmartHandler<Boolean> HasSonyIMXA3V3SupplyMode
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3SupplyMode.HasOption; }
    }
    public ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3SupplyMode.Value; }
    }

    public ISmartHandler<Boolean> HasSonyIMXA3V3StartExposureDelay
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3StartExposureDelay.HasOption; }
    }
    public ISmartRangeInt SonyIMXA3V3StartExposureDelay
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3StartExposureDelay.Value; }
    }

    public ISmartHandler<Boolean> HasSonyIMXA3V3EndExposureDelay
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3EndExposureDelay.HasOption; }
    }
    public ISmartRangeInt SonyIMXA3V3EndExposureDelay
    {
      get { return this.cameraSpecificOptions.SonyIMXA3V3EndExposureDelay.Value; }
    }

    #endregion
  }
}
