/*
 * Same shape as the RTMP contract but with only a stream name as settings: connect and disconnect,
 * plus an Idle/Connected status announced through StatusUpdated.
 */
using System;

namespace Ixsalin.Broadcasting
{
    public interface IVALBroadcaster : IVALBroadcasterSettings
    {
        void Connect();

        void Disconnect();

        VALBroadcastStatus Status
        {
            get;
        }

        event EventHandler StatusUpdated;
    }

    public interface IVALBroadcasterSettings
    {
        string StreamName
        {
            get;
            set;
        }
    }

    public enum VALBroadcastStatus
    {
        Idle,
        Connected
    }
}
