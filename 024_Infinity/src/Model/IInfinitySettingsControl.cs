using Ixsalin.Core;
using Ixsalin.Image;

namespace Infinity.Model
{
  /// <summary>
  /// The remote settings control
  /// </summary>
  public interface IInfinitySettingsControl 
  {
    /// <summary>
    /// Gets the settings
    /// </summary>
    IInfinitySettings Settings { get; }

    /// <summary>
    /// The setable mode
    /// </summary>
    ISetableSmartHandler<SettingsMode> Mode { get; }

    /// <summary>
    /// Resets to factory settings
    /// </summary>
    void ResetToFactorySettings();
  }
}
