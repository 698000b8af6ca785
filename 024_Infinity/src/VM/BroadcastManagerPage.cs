namespace Infinity.VM
{
  /// <summary>
  /// Enumerates the possible pages
  /// </summary>
  public enum BroadcastManagerPage
  {
    /// <summary>
    /// The main page
    /// </summary>
    Main,

    /// <summary>
    /// The youtube page
    /// </summary>
    YouTube,

    /// <summary>
    /// The val page
    /// </summary>
    VAL,

    /// <summary>
    /// The rtmp page
    /// </summary>
    RTMP,

    /// <summary>
    /// The local page
    /// </summary>
    Local
  }

  /// <summary>
  /// Enumerates the main page modes
  /// </summary>
  public enum MainPageMode
  {
    /// <summary>
    /// Finder
    /// </summary>
    Finder,

    /// <summary>
    /// Video
    /// </summary>
    Video,

    /// <summary>
    /// Replay
    /// </summary>
    Replay,

    /// <summary>
    /// Settings
    /// </summary>
    Settings
  }

  /// <summary>
  /// Enumerates the main page settings view mode
  /// </summary>
  public enum MainPageSettingsViewMode
  {
    /// <summary>
    /// Is the settings
    /// </summary>
    Settings,

    /// <summary>
    /// Is the chat view
    /// </summary>
    Chat
  }

  /// <summary>
  /// Enumerates the youtube broadcast mode
  /// </summary>
  public enum YouTubeBroadcastMode
  {
    /// <summary>
    /// In the main view
    /// </summary>
    Main,

    /// <summary>
    /// Loading available broadcasts
    /// </summary>
    LoadingBroadcasts,

    /// <summary>
    /// Creating a live broadcast
    /// </summary>
    CreateBroadcast,

    /// <summary>
    /// We're live
    /// </summary>
    Live
  }
}
