/*
 * A standalone holder for one set of per-mode values (exposure, image and stacking) with no camera
 * or filters attached. The presets and the factory build their values on it, and it implements
 * both details interfaces so it can be read as common or as mode details.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Infinity.Model
{
  /// <summary>
  ///   The general settings details factory
  /// </summary>
  public class InfinitySettingsDetails : SettingsDetailsBase<IInfinitySettingsDetails>, IInfinitySettingsDetails, IInfinityModeSettingsDetails
  {
    private readonly ExposureSettingsDetails exposureSettings;
    private readonly ImageSettingsDetails imageSettings;
    private readonly AstroImageStackerSettingsDetails stackingSettings;

    /// <summary>
    ///   Creates an instance of this class
    /// </summary>
    public InfinitySettingsDetails()
    {
      // Each instance gets its own fresh sub-objects, so changing one preset never affects
      // another.
      this.exposureSettings = new ExposureSettingsDetails();
      this.imageSettings = new ImageSettingsDetails();
      this.stackingSettings = new AstroImageStackerSettingsDetails();
    }
    
    /// <summary>
    ///   Creates an instance of this class
    /// </summary>
    /// <param name="details">The details</param>
    public InfinitySettingsDetails(IInfinitySettingsDetails details) : this()
    {            
      base.SetFrom(details);
    }

    #region Implementation of IInfinitySettingsDetails

    /// <summary>
    ///   Gets the exposure settings
    /// </summary>
    public IExposureSettingsDetails ExposureSettings
    {
      get { return this.exposureSettings; }
    }

    /// <summary>
    ///   Gets the image settings
    /// </summary>
    public IImageSettingsDetails ImageSettings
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

    #endregion
  }
}
