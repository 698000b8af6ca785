using Google.Apis.YouTube.v3.Data;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// A YouTube broadcast with the stream bound to it.
    /// </summary>
    public class Broadcast : IManageableBroadcast
    {
        public Broadcast(LiveBroadcast liveBroadcast, LiveStream liveStream)
        {
            this.LiveBroadcast = liveBroadcast;
            this.LiveStream = liveStream;
        }

        public string Title { get { return this.LiveBroadcast.Snippet.Title; } }
        public string Description { get { return this.LiveBroadcast.Snippet.Description; } }
        public string ID { get { return this.LiveBroadcast.Id; } }
        public string StreamID { get { return this.LiveStream?.Id; } }
        public string StreamName { get { return this.LiveStream?.Cdn.IngestionInfo.StreamName; } }
        public LiveStream LiveStream { get; private set; }
        public LiveBroadcast LiveBroadcast { get; private set; }

        public override string ToString()
        {
            return this.Title;
        }
    }
}
