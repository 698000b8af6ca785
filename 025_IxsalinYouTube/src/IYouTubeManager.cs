/*
 * Declares the login contract alone; IBroadcastManager repeats these same members without
 * inheriting from it.
 */
using Google.Apis.YouTube.v3.Data;
using System;

namespace Ixsalin.YouTube {
    public interface IYouTubeManager {

        void LogIn();
        void LogOut();
        YouTubeLogInState LogInState {
            get;
        }
        string LogInUserName {
            get;
        }
        event EventHandler LogInStateChanged;
    }

}
