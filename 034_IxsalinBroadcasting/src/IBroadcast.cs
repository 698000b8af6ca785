/*
 * Read-only view of a broadcast: its title, description and ID, plus the ID and name of the stream
 * it sends to.
 */
using Google.Apis.YouTube.v3.Data;
using System.Net.Sockets;

namespace Ixsalin.Broadcasting
{
    public interface IBroadcast
    {
        string Title
        {
            get;
        }

        string Description
        {
            get;
        }

        string ID
        {
            get;
        }

        string StreamID
        {
            get;
        }

        string StreamName 
        {
            get; 
        }
    }

    /// <summary>
    /// Adds the YouTube Data API LiveStream and LiveBroadcast resources behind the same broadcast.
    /// </summary>
    public interface IManageableBroadcast : IBroadcast
    {
        LiveStream LiveStream
        { 
            get; 
        }

        LiveBroadcast LiveBroadcast
        {
            get; 
        }
    }
}
