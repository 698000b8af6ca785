using Ixsalin.Core;

namespace Infinity.Model
{
  /// <summary>
  ///   The infinity settings editor
  /// </summary>
  public interface IInfinitySettingsEditor : IInfinitySettings, ISettingEditor
  {
    /// <summary>
    ///   Resets to the factory setting
    /// </summary>
    void ResetToFactorySettings();
    
    /// <summary>
    /// Sets from the given details
    /// </summary>
    /// <param name="details">The details</param>
    void SetFrom(IInfinitySettingsDetails details);

    /// <summary>
    /// Sets from the given config
    /// </summary>
    /// <param name="config">The config</param>
    void SetFrom(IInfinityModeSettingsDetails config);
  }
}
