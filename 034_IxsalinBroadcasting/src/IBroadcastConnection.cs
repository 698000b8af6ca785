/*
 * Contract for a stream connection that is started and stopped, with IsRunningChanged announcing
 * running-state changes and a settable stream name.
 */
using System;

namespace Ixsalin.Broadcasting
{
    public interface IBroadcastConnection
    {
        bool IsRunning
        {
            get;
        }

        event EventHandler IsRunningChanged;

        string StreamName
        {
            get;
            set;
        }

        void Start();

        void Stop();
    }
}
