namespace Ixsalin.YouTube {

    /// <summary>
    /// Indicates the current status of the broadcasting session.
    /// </summary>
    public enum BroadcastStatus {
        /// <summary>
        /// Represents the OFFLINE state.
        /// </summary>
        Offline = 0,
        /// <summary>
        /// Represents the CREATING state.
        /// </summary>
        Creating,
        /// <summary>
        /// Represents the CONNECTING state.
        /// </summary>
        Connecting,
        /// <summary>
        /// Represents the LIVE state.
        /// </summary>
        Live,
        /// <summary>
        /// Represents the STOPPING state.
        /// </summary>
        Stopping
    }
}
