using System;

namespace Ixsalin.YouTube {
    public interface IBroadcastConnection {
        /// <summary>
        /// Gets whether or not the connection has been initiated.
        /// </summary>
        bool IsRunning {
            get;
        }

        event EventHandler IsRunningChanged;

        string StreamName {
            get;
            set;
        }
        
        void Start();
        void Stop();
    }

}
