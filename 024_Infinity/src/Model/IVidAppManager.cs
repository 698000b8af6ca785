namespace Infinity.Model
{
  /// <summary>
  /// Defines a vid based app manager, which can be given new settings
  /// </summary>
  public interface IVidAppManager
  {
    /// <summary>
    /// Sets the details to the appropriate application area
    /// </summary>
    /// <param name="details">The details</param>
    void SetSettings(IInfinitySettingsDetails details);
  }
}
