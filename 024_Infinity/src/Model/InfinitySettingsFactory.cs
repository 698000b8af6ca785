/*
 * Supplies settings details for the application: a blank default on each call, or a mode preset
 * built by one InfinitySettingsPresets instance, with a single shared factory exposed through App.
 */
using Ixsalin.Core;

namespace Infinity.Model
{
  /// <summary>
  ///   Creates settings for the specific application
  /// </summary>
  public class InfinitySettingsFactory : ISettingsFactory<IInfinitySettingsDetails>
  {
    #region "Constructors"
    /// <summary>
    ///   creates a new object
    /// </summary>
    public InfinitySettingsFactory()
    {
      presets = new InfinitySettingsPresets();
    }
    #endregion

    #region "Static Properties"
    /// <summary>
    /// Created once when the type is first used; every caller of App shares it and its presets
    /// object.
    /// </summary>
    private static InfinitySettingsFactory app = new InfinitySettingsFactory();
    /// <summary>
    ///   Gets the isettingsfactory for the application
    /// </summary>
    public static ISettingsFactory<IInfinitySettingsDetails> App
    {
      get { return app; }
    }
    #endregion

    #region "Instance variables"
    private InfinitySettingsPresets presets;
    #endregion

    #region Implementation of ISettingsFactory<IInfinitySettingsDetails>

    /// <summary>
    ///   Creates the default saveable details.
    /// </summary>
    /// <returns>The default saveable details.</returns>
    public IInfinitySettingsDetails CreateDefault()
    {
      // A new object each time, so callers may change it freely.
      return new InfinitySettingsDetails();
    }

    /// <summary>
    ///   Creates a preset based on the given settings mode
    /// </summary>
    /// <param name="mode">The settings mode</param>
    /// <returns>The created settings preset</returns>
    public IInfinitySettingsDetails CreatePreset(SettingsMode mode)
    {
      return presets.CreatePreset(mode);
    }

    #endregion
  }
}
