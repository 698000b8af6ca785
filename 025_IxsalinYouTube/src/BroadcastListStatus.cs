namespace Ixsalin.YouTube {
    /// <summary>
    /// Indicates the broadcast list status.
    /// </summary>
    public enum BroadcastListStatus {
        /// <summary>
        /// Represents the offline status.
        /// </summary>
        Offline = 0,
        /// <summary>
        /// Represents that the broadcast list is being updated.
        /// </summary>
        Loading,
        /// <summary>
        /// Represents that the broadcast list is loaded and up to date.
        /// </summary>
        Loaded
    }
}
