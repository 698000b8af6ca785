/*
 * Declares the contract for logging in to YouTube, creating and deleting broadcasts, and starting
 * or ending one, with each area paired with a status property and an event.
 */
using Ixsalin.YouTube;
using Google.Apis.Auth.OAuth2;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;
using System;
using System.Windows.Threading;

namespace Ixsalin.YouTube {
    public interface IBroadcastManager {

        void LogIn();
        void LogOut();
        YouTubeLogInState LogInState {
            get;
        }
        string LogInUserName {
            get;
        }
        event EventHandler LogInStateChanged;

        void CreateBroadcast(string title, string description);
        bool DeleteBroadcast(string id);
        BroadcastListStatus BroadcastsStatus {
            get;
        }
        event EventHandler BroadcastsUpdated;

        bool StartBroadcast(string id);
        bool CompleteBroadcast(string id);
        bool StopBroadcasting();
        BroadcastStatus Status {
            get;
        }
        event EventHandler StatusUpdated;

        /// <summary>
        /// Typed as IBroadcast, so callers see only the title, IDs and stream name, not the
        /// underlying API objects.
        /// </summary>
        IBroadcast ActiveBroadcast {
            get;
        }
    }

}
