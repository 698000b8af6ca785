/*
 * Builds preset per-mode settings: Finder uses binning 4 with advanced linear auto-range, while
 * Video, Guide and Planetary share a normal preset with linear auto-range; any other mode throws
 * NotImplementedException.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Infinity.Model
{
  /// <summary>
  ///   Creates dynamic presets
  /// </summary>
  public class InfinitySettingsPresets : ISettingsPresetCreator<IInfinitySettingsDetails>
  {
    #region "ISettingsPresetCreator Implementations"
    /// <summary>
    ///   Creates a new preset based on the given settings mode
    /// </summary>
    /// <param name="mode">The settings mode</param>
    /// <returns>The created preset</returns>
    public IInfinitySettingsDetails CreatePreset(SettingsMode mode)
    {
      switch (mode)
      {
      case SettingsMode.Video:
        return CreateNormal();
      case SettingsMode.Finder:
        return CreateFinder();
      case SettingsMode.Guide:
        return CreateNormal();
      case SettingsMode.Planetary:
        return CreateNormal();
      }

      throw new NotImplementedException(string.Format("The mode {0} has not yet been implemented", mode));
    }
    #endregion

    private static IInfinitySettingsDetails CreateNormal()
    {
      // The nested initializers without new assign into the ImageSettings object the new details
      // already created rather than replacing it.
      return new InfinitySettingsDetails
             {
               ImageSettings =
                 {
                   AutoRange = { Value = true },
                   AutoRangeType = { Value = AutoRangeCalculatorType.Linear }
                 }
             };
    }

    private static IInfinitySettingsDetails CreateFinder()
    {
      InfinitySettingsDetails settings = new InfinitySettingsDetails();

      // Only binning and image range change; everything else keeps the InfinitySettingsDetails
      // defaults.
      settings.ExposureSettings.Binning.Value.Value = 4;

      settings.ImageSettings.AutoRange.Value = true;
      settings.ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.AdvancedLinear;

      return settings;
    }
  }
}
