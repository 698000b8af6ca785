/*
 * Contract for a YouTube broadcasting session, with a login handle and live chat access. Callers
 * can create a broadcast from a title and description, or connect one from the Broadcasts list.
 * Cancel, Complete and Stop end the session, and Delete removes a listed broadcast. Progress is
 * exposed as State with StateChanged, list updates come through BroadcastsChanged, and since every
 * operation returns void, failures surface only through the Error event.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Broadcasting
{
    public interface IYouTubeBroadcaster
    {
        IYouTubeLogIn LogIn
        {
            get;
        }

        void Create(string title, string description);

        void Connect(IBroadcast broadcast);
        
        void Cancel();

        void Complete();

        void Stop();

        void Delete(IBroadcast broadcast);
        
        string BroadcastTitle
        {
            get;
        }

        string BroadcastDescription
        {
            get;
        }

        YouTubeBroadcasterStatus State
        {
            get;
        }

        event EventHandler StateChanged;

        IArray<IBroadcast> Broadcasts
        {
            get;
        }

        event EventHandler BroadcastsChanged;

        event ErrorHandler Error;

        ILiveChat LiveChat
        {
            get;
        }
    }

    public enum YouTubeBroadcasterStatus
    {
        Idle,
        LoadingBroadcasts,
        Creating,
        Connecting,
        Connected,
        Cancelling,
        Completing,
        Deleting
    }
}
