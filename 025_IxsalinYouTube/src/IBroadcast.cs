namespace Ixsalin.YouTube {

    /// <summary>
    /// Summarizes provided information for way managing YouTube broadcast stream channel pairs.
    /// </summary>
    public interface IBroadcast {
        /// <summary>
        /// Gets broadcasting chanel's title.
        /// </summary>
        string Title {
            get;
        }

        /// <summary>
        /// Gets broadcasting channel's ID.
        /// </summary>
        string ID {
            get;
        }

        /// <summary>
        /// Gets Stream ID of the broadcasting channel.
        /// </summary>
        string StreamID {
            get;
        }

        /// <summary>
        /// Gets the stream name of the broadcasting channel.
        /// </summary>
        string StreamName {
            get;
        }
    }
}
