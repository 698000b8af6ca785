/*
 * Repeats the login members of IYouTubeLogIn without inheriting that interface, and adds access to
 * live chat.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Broadcasting
{
    public interface IYouTubeManager
    {
        void LogIn();

        void LogOut();

        YouTubeLogInState LogInState
        {
            get;
        }

        String LogInUserName
        {
            get;
        }

        event EventHandler LogInStateChanged;


        ILiveChat LiveChat
        {
            get;
        }
    }
}
