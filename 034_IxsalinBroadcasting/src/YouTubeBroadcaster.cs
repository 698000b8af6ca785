using System;
using System.Linq;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;
using Ixsalin.Core;
using Transition = Google.Apis.YouTube.v3.LiveBroadcastsResource.TransitionRequest.BroadcastStatusEnum;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Lists the signed-in channel's broadcasts, creates them with a bound stream, and connects one by
    /// streaming to it through the outside broadcasting program and taking it live.
    /// </summary>
    public class YouTubeBroadcaster : IYouTubeBroadcaster
    {
        private YouTubeManager manager;
        private IBroadcastConnection openBroadcaster;
        private SimpleArray<IBroadcast> broadcasts = new SimpleArray<IBroadcast>();
        private IBroadcast active;

        public YouTubeBroadcaster(YouTubeManager manager, IBroadcastConnection openBroadcaster)
        {
            this.manager = manager;
            this.openBroadcaster = openBroadcaster;
            this.manager.LogInStateChanged += this.OnLogInStateChanged;
        }

        public IYouTubeLogIn LogIn { get { return this.manager; } }
        public ILiveChat LiveChat { get { return this.manager.LiveChat; } }
        public YouTubeBroadcasterStatus State { get; private set; }
        public IArray<IBroadcast> Broadcasts { get { return this.broadcasts; } }
        public string BroadcastTitle { get { return this.active?.Title ?? string.Empty; } }
        public string BroadcastDescription { get { return this.active?.Description ?? string.Empty; } }

        public event EventHandler StateChanged;
        public event EventHandler BroadcastsChanged;
        public event ErrorHandler Error
        {
            add { this.manager.Connection.Error += value; }
            remove { this.manager.Connection.Error -= value; }
        }

        private YouTubeService Service { get { return this.manager.Service; } }

        public void Cycle()
        {
            this.manager.Connection.Cycle();
            this.manager.Chat.Cycle();
        }

        public void Shutdown()
        {
            this.manager.Chat.Stop();
            this.manager.Connection.Shutdown();
        }

        private void OnLogInStateChanged(object sender, EventArgs e)
        {
            if (this.manager.IsLoggedIn())
            {
                this.Load();
                return;
            }
            this.SetBroadcasts(new IBroadcast[0]);
        }

        private void Load()
        {
            this.SetState(YouTubeBroadcasterStatus.LoadingBroadcasts);
            this.manager.Connection.Add(() =>
            {
                var list = this.Service.LiveBroadcasts.List("id,snippet,contentDetails,status");
                list.Mine = true;
                var found = list.Execute().Items.Where(b => b.Status.LifeCycleStatus != "complete")
                    .Select(b => (IBroadcast)new Broadcast(b, this.GetStream(b.ContentDetails.BoundStreamId))).ToArray();
                return () => { this.SetBroadcasts(found); this.SetState(YouTubeBroadcasterStatus.Idle); };
            }, () => this.SetState(YouTubeBroadcasterStatus.Idle));
        }

        private LiveStream GetStream(string id)
        {
            if (id == null)
            {
                return null;
            }
            var list = this.Service.LiveStreams.List("id,snippet,cdn");
            list.Id = id;
            return list.Execute().Items.FirstOrDefault();
        }

        public void Create(string title, string description)
        {
            this.SetState(YouTubeBroadcasterStatus.Creating);
            this.manager.Connection.Add(() =>
            {
                var liveBroadcast = this.Service.LiveBroadcasts.Insert(new LiveBroadcast
                {
                    Snippet = new LiveBroadcastSnippet { Title = title, Description = description, ScheduledStartTime = DateTime.UtcNow },
                    Status = new LiveBroadcastStatus { PrivacyStatus = "unlisted" }
                }, "snippet,status,contentDetails").Execute();
                var liveStream = this.Service.LiveStreams.Insert(new LiveStream
                {
                    Snippet = new LiveStreamSnippet { Title = title },
                    Cdn = new CdnSettings { FrameRate = "variable", Resolution = "variable", IngestionType = "rtmp" }
                }, "snippet,cdn").Execute();
                var bind = this.Service.LiveBroadcasts.Bind(liveBroadcast.Id, "id,contentDetails");
                bind.StreamId = liveStream.Id;
                var broadcast = new Broadcast(bind.Execute(), liveStream);
                return () =>
                {
                    this.broadcasts.Add(broadcast);
                    this.BroadcastsChanged?.Invoke(this, EventArgs.Empty);
                    if (this.State == YouTubeBroadcasterStatus.Creating)
                    {
                        this.Connect(broadcast);
                    }
                };
            }, () => this.SetState(YouTubeBroadcasterStatus.Idle));
        }

        public void Connect(IBroadcast broadcast)
        {
            this.active = broadcast;
            this.SetState(YouTubeBroadcasterStatus.Connecting);
            this.openBroadcaster.StreamName = broadcast.StreamName;
            this.openBroadcaster.Start();
            this.manager.Connection.Add(() =>
            {
                var live = this.Service.LiveBroadcasts.Transition(Transition.Live, broadcast.ID, "status,snippet").Execute();
                return () =>
                {
                    if (this.State != YouTubeBroadcasterStatus.Connecting)
                    {
                        return;
                    }
                    this.manager.Chat.Start(this.Service, this.manager.ChannelID, live.Snippet.LiveChatId);
                    this.SetState(YouTubeBroadcasterStatus.Connected);
                };
            }, this.Stop);
        }

        public void Cancel()
        {
            this.SetState(YouTubeBroadcasterStatus.Cancelling);
            this.manager.Connection.Add(() => this.Stop);
        }

        public void Complete()
        {
            var broadcast = this.active;
            this.SetState(YouTubeBroadcasterStatus.Completing);
            this.openBroadcaster.Stop();
            this.manager.Chat.Stop();
            this.manager.Connection.Add(() =>
            {
                this.Service.LiveBroadcasts.Transition(Transition.Complete, broadcast.ID, "status").Execute();
                return () => { this.broadcasts.Remove(broadcast); this.BroadcastsChanged?.Invoke(this, EventArgs.Empty); this.Stop(); };
            }, this.Stop);
        }

        public void Stop()
        {
            this.openBroadcaster.Stop();
            this.manager.Chat.Stop();
            this.active = null;
            this.SetState(YouTubeBroadcasterStatus.Idle);
        }

        public void Delete(IBroadcast broadcast)
        {
            this.SetState(YouTubeBroadcasterStatus.Deleting);
            this.manager.Connection.Add(() =>
            {
                this.Service.LiveBroadcasts.Delete(broadcast.ID).Execute();
                return () => { this.broadcasts.Remove(broadcast); this.BroadcastsChanged?.Invoke(this, EventArgs.Empty); this.SetState(YouTubeBroadcasterStatus.Idle); };
            }, () => this.SetState(YouTubeBroadcasterStatus.Idle));
        }

        private void SetBroadcasts(IBroadcast[] found)
        {
            this.broadcasts.Clear();
            this.broadcasts.AddRange(found);
            this.BroadcastsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SetState(YouTubeBroadcasterStatus state)
        {
            this.State = state;
            this.StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
