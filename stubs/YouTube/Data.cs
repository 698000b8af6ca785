// Stand-in data types of the YouTube Data API v3 (only the members the suite uses).
using System;
using System.Collections.Generic;

namespace Google.Apis.YouTube.v3.Data
{
    public class LiveBroadcast { public string Id { get; set; } public LiveBroadcastSnippet Snippet { get; set; } public LiveBroadcastStatus Status { get; set; } public LiveBroadcastContentDetails ContentDetails { get; set; } }
    public class LiveBroadcastSnippet { public string Title { get; set; } public string Description { get; set; } public DateTime? ScheduledStartTime { get; set; } public string LiveChatId { get; set; } public string ChannelId { get; set; } }
    public class LiveBroadcastStatus { public string PrivacyStatus { get; set; } public string LifeCycleStatus { get; set; } }
    public class LiveBroadcastContentDetails { public string BoundStreamId { get; set; } }
    public class LiveBroadcastListResponse { public IList<LiveBroadcast> Items { get; set; } }

    public class LiveStream { public string Id { get; set; } public LiveStreamSnippet Snippet { get; set; } public CdnSettings Cdn { get; set; } }
    public class LiveStreamSnippet { public string Title { get; set; } }
    public class CdnSettings { public string FrameRate { get; set; } public string Resolution { get; set; } public string IngestionType { get; set; } public IngestionInfo IngestionInfo { get; set; } }
    public class IngestionInfo { public string StreamName { get; set; } }
    public class LiveStreamListResponse { public IList<LiveStream> Items { get; set; } }

    public class LiveChatMessage { public string Id { get; set; } public LiveChatMessageSnippet Snippet { get; set; } public LiveChatMessageAuthorDetails AuthorDetails { get; set; } }
    public class LiveChatMessageSnippet { public string LiveChatId { get; set; } public string Type { get; set; } public LiveChatTextMessageDetails TextMessageDetails { get; set; } public string DisplayMessage { get; set; } }
    public class LiveChatTextMessageDetails { public string MessageText { get; set; } }
    public class LiveChatMessageAuthorDetails { public string ChannelId { get; set; } public string DisplayName { get; set; } }
    public class LiveChatMessageListResponse { public IList<LiveChatMessage> Items { get; set; } }

    public class Channel { public string Id { get; set; } public ChannelSnippet Snippet { get; set; } }
    public class ChannelSnippet { public string Title { get; set; } }
    public class ChannelListResponse { public IList<Channel> Items { get; set; } }
}
