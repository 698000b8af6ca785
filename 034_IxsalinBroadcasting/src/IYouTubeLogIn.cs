/*
 * Contract for the YouTube login. LogIn and LogOut drive a state of LoggedOut, LoggingIn or
 * LoggedIn, exposed with the user name and a change event.
 */
using System;

namespace Ixsalin.Broadcasting
{
    public interface IYouTubeLogIn
    {
        void LogIn();

        void LogOut();

        YouTubeLogInState LogInState
        {
            get;
        }

        string LogInUserName
        {
            get;
        }

        event EventHandler LogInStateChanged;
    }

    public enum YouTubeLogInState
    {
        LoggedOut,
        LoggingIn,
        LoggedIn
    }
}
