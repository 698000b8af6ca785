using Ixsalin.Core;
using Ixsalin.Image;

namespace Infinity.Model
{
  /// <summary>
  ///   The common settings for all modes
  /// </summary>
  public interface IInfinitySettingsDetails
  {
    /// <summary>
    ///   Gets the stacking settings
    /// </summary>
    IAstroImageStackerSettingsDetails StackingSettings { get; }
  }

  /// <summary>
  ///   The infinity settings interface
  /// </summary>
  public interface IInfinityModeSettingsDetails
  {
    /// <summary>
    ///   Gets the exposure settings
    /// </summary>
    IExposureSettingsDetails ExposureSettings { get; }

    /// <summary>
    ///   Gets the image settings
    /// </summary>
    IImageSettingsDetails ImageSettings { get; }

    /// <summary>
    ///   Gets the stacking settings
    /// </summary>
    IAstroImageStackerSettingsDetails StackingSettings { get; }
  }

  /// <summary>
  ///   The infinity settings
  /// </summary>
  public interface IInfinitySettings : IInfinitySettingsDetails, IInfinityModeSettingsDetails
  {
    /// <summary>
    ///   Gets the camera settings
    /// </summary>
    ICameraSettings CameraSettings { get; }

    /// <summary>
    /// Gets the exposure settings
    /// </summary>
    IExposureSettings ExposureSettings { get; }

    /// <summary>
    /// Gets the demo cam exposure settings
    /// </summary>
    IDemoCamExposureSettings DemoCamExposureSettings { get; }

    /// <summary>
    /// Gets the cooler settings
    /// </summary>
    ICoolerSettings CoolerSettings { get; }

    /// <summary>
    /// Gets the image settings
    /// </summary>
    IImageSettings ImageSettings { get; }

    /// <summary>
    /// Gets the fits settings
    /// </summary>
    IFITSSettings FITSSettings { get; }

    /// <summary>
    /// Gets the flux settings
    /// </summary>
    IFWHMSettings FullWidthHalfMaxSettings { get; }

    /// <summary>
    /// Gets the advanced settings
    /// </summary>
    IAdvancedSettings AdvancedSettings { get; }

    /// <summary>
    /// Gets the hidden settings
    /// </summary>
    IHiddenSettings HiddenSettings { get; }

    /// <summary>
    /// Gets the image control settings
    /// </summary>
    IImageControlSettings ImageControlSettings { get; }
  }
}
