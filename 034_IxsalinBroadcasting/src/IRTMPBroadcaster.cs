/*
 * Contract for sending to an RTMP server: the settings part holds the URL and stream name, and the
 * broadcaster adds connect and disconnect with an Idle/Connected status announced through
 * StatusUpdated.
 */
using System;

namespace Ixsalin.Broadcasting
{
    public interface IRTMPBroadcaster : IRTMPBroadcasterSettings
    {
        void Connect();

        void Disconnect();

        RTMPBroadcastStatus Status
        {
            get;
        }

        event EventHandler StatusUpdated;
    }

    /// <summary>
    /// Kept apart so code can hold just the settings.
    /// </summary>
    public interface IRTMPBroadcasterSettings
    {
        string URL
        {
            get;
            set;
        }

        string StreamName
        {
            get; 
            set;
        }
    }

    public enum RTMPBroadcastStatus
    {
        Idle,
        Connected
    }
}
