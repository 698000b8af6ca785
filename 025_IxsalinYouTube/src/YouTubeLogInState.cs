namespace Ixsalin.YouTube {
    /// <summary>
    /// Indicates YouTube API Manager's logging in state.
    /// </summary>
    public enum YouTubeLogInState {
        /// <summary>
        /// Represents the logged out state.
        /// </summary>
        LoggedOut = 0,
        /// <summary>
        /// Represents the logging in state.
        /// </summary>
        LoggingIn,
        /// <summary>
        /// Represents the logged in state.
        /// </summary>
        LoggedIn
    }
}
