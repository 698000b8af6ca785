/*
 * Stores the same exposure settings as ExposureSettings, but without a camera behind them. Every
 * value lives in its own handler or range, created with defaults in the constructor. SetFrom
 * copies values from any IExposureSettingsDetails into those existing objects.
 */
namespace Ixsalin.Image
{
  using System;
  using System.Reflection;

  using Ixsalin.Core;

  [Obfuscation(Exclude = true, Feature = "renaming")]
  public class ExposureSettingsDetails : IExposureSettingsDetails
  {
    /// <summary>
    /// These are public static mutable fields, and ExposureSettings reads them too. Changing one
    /// affects every instance of either class created afterwards, but not instances that already
    /// exist.
    /// </summary>
    public static Boolean AllowLongExposureDefault = true;
    public static Boolean UseExtraLongExposureDefault = true;

    public ExposureSettingsDetails()
    {
      // Unlike ExposureSettings, exposure here is a plain linear range from 0.001 to 3600 seconds
      // and does not depend on the long-exposure flags.
      this.ExposureSecs = SmartRangeDouble.CreateLinear(0.001, 3600, 1, 0.1);
      this.Binning = SmartRangeInt.CreateLinear(0, 8, 1, 1);

      // The preset is stored as its ushort number, which is cast from the enum, to match the
      // ushort Preset handler in ExposureSettings.
      this.Preset = new SmartHandler<ushort>((ushort)CameraSpecificOptionsGOPresetMode.Low);
      // Gain and offset cover the full ushort range, 0 to 65535.
      this.Gain = SmartRangeInt.CreateLinear(0, 65535, 0, 1);
      this.Offset = SmartRangeInt.CreateLinear(0, 65535, 0, 1);

      this.Preview = new SmartHandler<Boolean>(false);
      this.DarkMode = new SmartHandler<Boolean>(false);
      this.CDC = new SmartHandler<Boolean>(false);
      this.PadData = new SmartHandler<Boolean>(true);
      this.EvenIllumination = new SmartHandler<Boolean>(false);
      this.AllowLongExposure = new SmartHandler<Boolean>(AllowLongExposureDefault);
      this.UseExtraLongExposure = new SmartHandler<Boolean>(UseExtraLongExposureDefault);
      this.HDRMode = new SmartHandler<CameraSpecificOptionsHDRMode>(CameraSpecificOptionsHDRMode.Off);

      this.SonyIMXA3V3SupplyMode = new SmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode>(CameraSpecificOptionsSonyIMXA3V3SupplyMode.AlwaysHigh);
      this.SonyIMXA3V3StartExposureDelay = SmartRangeInt.CreateLinear(1, 65535, 10, 1);
      this.SonyIMXA3V3EndExposureDelay = SmartRangeInt.CreateLinear(1, 65535, 10, 1);
    }

    /// <summary>
    /// Values are written into the existing handlers. Here the long-exposure flags are copied last.
    /// This order is harmless because ExposureSecs in this class does not change with them, whereas
    /// ExposureSettings has to copy the flags first.
    /// </summary>
    public void SetFrom(IExposureSettingsDetails details)
    {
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
      this.EvenIllumination.Value = details.EvenIllumination.Value;
      this.AllowLongExposure.Value = details.AllowLongExposure.Value;
      this.UseExtraLongExposure.Value = details.UseExtraLongExposure.Value;
    }

    public ISmartRangeDouble ExposureSecs
    {
      get;
      private set;
    }
    public ISmartRangeInt Binning
    {
      get;
      private set;
    }

    public ISetableSmartHandler<ushort> Preset
    {
      get;
      private set;
    }
    public ISmartRangeInt Gain
    {
      get;
      private set;
    }
    public ISmartRangeInt Offset
    {
      get;
      private set;
    }

    public ISetableSmartHandler<Boolean> Preview
    {
      get;
      private set;
    }
    public ISetableSmartHandler<Boolean> DarkMode
    {
      get;
      private set;
    }
    public ISetableSmartHandler<Boolean> CDC
    {
      get;
      private set;
    }
    public ISetableSmartHandler<Boolean> PadData
    {
      get;
      private set;
    }
    public ISetableSmartHandler<CameraSpecificOptionsHDRMode> HDRMode
    {
      get;
      private set;
    }
    public ISetableSmartHandler<Boolean> EvenIllumination
    {
      get;
      private set;
    }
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

    public ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
    {
      get;
      private set;
    }
    public ISmartRangeInt SonyIMXA3V3StartExposureDelay
    {
      get;
      private set;
    }
    public ISmartRangeInt SonyIMXA3V3EndExposureDelay
    {
      get;
      private set;
    }
  }
}
