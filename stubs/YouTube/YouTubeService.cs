// Stand-in for the YouTube Data API v3 client: the same calls, answered by an in-memory YouTube shared
// by every service in the process. The caller must hold a signed-in UserCredential; its token names the channel.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.YouTube.v3.Data;

namespace Google.Apis.YouTube.v3
{
    public class YouTubeService : BaseClientService
    {
        public static class Scope { public const string Youtube = "https://www.googleapis.com/auth/youtube"; }

        public YouTubeService(Initializer initializer) : base(initializer)
        {
            LiveBroadcasts = new LiveBroadcastsResource(this);
            LiveStreams = new LiveStreamsResource(this);
            LiveChatMessages = new LiveChatMessagesResource(this);
            Channels = new ChannelsResource(this);
        }

        public override string Name => "youtube";
        public override string BaseUri => "https://youtube.googleapis.com/";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        public LiveBroadcastsResource LiveBroadcasts { get; }
        public LiveStreamsResource LiveStreams { get; }
        public LiveChatMessagesResource LiveChatMessages { get; }
        public ChannelsResource Channels { get; }

        internal static readonly object Padlock = new object();
        internal static readonly List<LiveBroadcast> AllBroadcasts = new List<LiveBroadcast>();
        internal static readonly List<LiveStream> AllStreams = new List<LiveStream>();
        internal static readonly List<LiveChatMessage> AllMessages = new List<LiveChatMessage>();
        private static int nextId;

        internal static string NewId(string prefix) { return prefix + (++nextId); }

        internal string ChannelId
        {
            get
            {
                var credential = HttpClientInitializer as UserCredential;
                if (credential == null || credential.Token == null || string.IsNullOrEmpty(credential.Token.AccessToken))
                    throw new GoogleApiException(Name, "Login Required") { HttpStatusCode = System.Net.HttpStatusCode.Unauthorized };
                return "UC" + credential.Token.AccessToken;
            }
        }

        internal T Call<T>(Func<string, T> call)
        {
            var channel = ChannelId;
            lock (Padlock) return call(channel);
        }

        internal GoogleApiException Error(string message) { return new GoogleApiException(Name, message) { HttpStatusCode = System.Net.HttpStatusCode.Forbidden }; }
    }

    public class YouTubeRequest<T>
    {
        private readonly Func<T> perform;
        internal YouTubeRequest(Func<T> perform) { this.perform = perform; }
        public bool? Mine { get; set; }
        public string Id { get; set; }
        public string StreamId { get; set; }
        public T Execute() { return perform(); }
    }

    public class LiveBroadcastsResource
    {
        private readonly YouTubeService service;
        internal LiveBroadcastsResource(YouTubeService service) { this.service = service; }

        public class TransitionRequest { public enum BroadcastStatusEnum { Testing, Live, Complete } }

        public YouTubeRequest<LiveBroadcastListResponse> List(string part)
        {
            YouTubeRequest<LiveBroadcastListResponse> r = null;
            r = new YouTubeRequest<LiveBroadcastListResponse>(() => service.Call(c => new LiveBroadcastListResponse
            {
                Items = YouTubeService.AllBroadcasts.Where(b => (r.Id == null || b.Id == r.Id) && (r.Mine != true || b.Snippet.ChannelId == c)).ToList()
            }));
            return r;
        }

        public YouTubeRequest<LiveBroadcast> Insert(LiveBroadcast body, string part)
        {
            return new YouTubeRequest<LiveBroadcast>(() => service.Call(c =>
            {
                if (string.IsNullOrEmpty(body.Snippet?.Title) || body.Snippet.ScheduledStartTime == null) throw service.Error("Title and scheduled start time are required");
                body.Id = YouTubeService.NewId("bc");
                body.Snippet.ChannelId = c;
                body.Snippet.LiveChatId = YouTubeService.NewId("chat");
                body.Status = new LiveBroadcastStatus { PrivacyStatus = body.Status?.PrivacyStatus ?? "private", LifeCycleStatus = "ready" };
                body.ContentDetails = body.ContentDetails ?? new LiveBroadcastContentDetails();
                YouTubeService.AllBroadcasts.Add(body);
                return body;
            }));
        }

        public YouTubeRequest<LiveBroadcast> Bind(string id, string part)
        {
            YouTubeRequest<LiveBroadcast> r = null;
            r = new YouTubeRequest<LiveBroadcast>(() => service.Call(c =>
            {
                var b = Own(id, c);
                if (r.StreamId != null && !YouTubeService.AllStreams.Any(x => x.Id == r.StreamId)) throw service.Error("Stream not found");
                b.ContentDetails.BoundStreamId = r.StreamId;
                return b;
            }));
            return r;
        }

        public YouTubeRequest<LiveBroadcast> Transition(TransitionRequest.BroadcastStatusEnum broadcastStatus, string id, string part)
        {
            return new YouTubeRequest<LiveBroadcast>(() => service.Call(c =>
            {
                var b = Own(id, c);
                var from = b.Status.LifeCycleStatus;
                var to = broadcastStatus.ToString().ToLowerInvariant();
                var allowed = to == "complete" ? from == "live" || from == "testing" : to == "live" ? from == "ready" || from == "testing" : from == "ready";
                if (!allowed) throw service.Error("Invalid transition from " + from + " to " + to);
                if (to != "complete" && b.ContentDetails.BoundStreamId == null) throw service.Error("No stream is bound to the broadcast");
                b.Status.LifeCycleStatus = to;
                return b;
            }));
        }

        public YouTubeRequest<string> Delete(string id)
        {
            return new YouTubeRequest<string>(() => service.Call(c =>
            {
                var b = Own(id, c);
                if (b.Status.LifeCycleStatus == "live" || b.Status.LifeCycleStatus == "testing") throw service.Error("A live broadcast cannot be deleted");
                YouTubeService.AllBroadcasts.Remove(b);
                return string.Empty;
            }));
        }

        private LiveBroadcast Own(string id, string channel)
        {
            var b = YouTubeService.AllBroadcasts.FirstOrDefault(x => x.Id == id && x.Snippet.ChannelId == channel);
            if (b == null) throw service.Error("Broadcast not found");
            return b;
        }
    }

    public class LiveStreamsResource
    {
        private readonly YouTubeService service;
        internal LiveStreamsResource(YouTubeService service) { this.service = service; }

        public YouTubeRequest<LiveStream> Insert(LiveStream body, string part)
        {
            return new YouTubeRequest<LiveStream>(() => service.Call(c =>
            {
                if (body.Cdn == null) throw service.Error("Cdn settings are required");
                body.Id = YouTubeService.NewId("st");
                body.Cdn.IngestionInfo = new IngestionInfo { StreamName = Guid.NewGuid().ToString("N").Substring(0, 16) };
                YouTubeService.AllStreams.Add(body);
                return body;
            }));
        }

        public YouTubeRequest<LiveStreamListResponse> List(string part)
        {
            YouTubeRequest<LiveStreamListResponse> r = null;
            r = new YouTubeRequest<LiveStreamListResponse>(() => service.Call(c => new LiveStreamListResponse
            {
                Items = YouTubeService.AllStreams.Where(x => r.Id == null || x.Id == r.Id).ToList()
            }));
            return r;
        }
    }

    public class LiveChatMessagesResource
    {
        private readonly YouTubeService service;
        internal LiveChatMessagesResource(YouTubeService service) { this.service = service; }

        public YouTubeRequest<LiveChatMessageListResponse> List(string liveChatId, string part)
        {
            return new YouTubeRequest<LiveChatMessageListResponse>(() => service.Call(c => new LiveChatMessageListResponse
            {
                Items = YouTubeService.AllMessages.Where(m => m.Snippet.LiveChatId == liveChatId).ToList()
            }));
        }

        public YouTubeRequest<LiveChatMessage> Insert(LiveChatMessage body, string part)
        {
            return new YouTubeRequest<LiveChatMessage>(() => service.Call(c =>
            {
                if (!YouTubeService.AllBroadcasts.Any(b => b.Snippet.LiveChatId == body.Snippet.LiveChatId && b.Status.LifeCycleStatus == "live")) throw service.Error("The live chat is not active");
                body.Id = YouTubeService.NewId("msg");
                body.Snippet.DisplayMessage = body.Snippet.TextMessageDetails.MessageText;
                body.AuthorDetails = new LiveChatMessageAuthorDetails { ChannelId = c, DisplayName = c.Substring(2) };
                YouTubeService.AllMessages.Add(body);
                return body;
            }));
        }
    }

    public class ChannelsResource
    {
        private readonly YouTubeService service;
        internal ChannelsResource(YouTubeService service) { this.service = service; }

        public YouTubeRequest<ChannelListResponse> List(string part)
        {
            return new YouTubeRequest<ChannelListResponse>(() => service.Call(c => new ChannelListResponse
            {
                Items = new List<Channel> { new Channel { Id = c, Snippet = new ChannelSnippet { Title = c.Substring(2) } } }
            }));
        }
    }
}
