using Ixsalin.Core;

namespace Infinity.Model
{
  /// <summary>
  ///   Interface that defines the expected methods of a preset creator
  /// </summary>
  public interface ISettingsPresetCreator<T>
  {
    /// <summary>
    ///   Creates a dynamic preset based on the given setting mode
    /// </summary>
    /// <param name="mode">The settings mode</param>
    /// <returns>The created dynamic preset</returns>
    T CreatePreset(SettingsMode mode);
  }
}
