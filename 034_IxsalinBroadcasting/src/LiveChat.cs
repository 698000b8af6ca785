using System;
using Google.Apis.YouTube.v3;
using Ixsalin.Core;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// The live chat of the connected broadcast: a LiveChatThread talks to YouTube, and Cycle moves what
    /// it received into Messages.
    /// </summary>
    public class LiveChat : ILiveChat
    {
        private LiveChatThread thread;
        private SimpleArray<IChatMessage> messages = new SimpleArray<IChatMessage>();

        public event EventHandler MessagesUpdated;
        public event EventHandler IsRunningChanged;

        public IArray<IChatMessage> Messages { get { return this.messages; } }
        public bool IsRunning { get { return this.thread != null; } }

        internal void Start(YouTubeService service, string channelID, string liveChatID)
        {
            this.Stop();
            this.messages.Clear();
            this.thread = new LiveChatThread(service, channelID, liveChatID);
            this.IsRunningChanged?.Invoke(this, EventArgs.Empty);
            this.MessagesUpdated?.Invoke(this, EventArgs.Empty);
        }

        internal void Stop()
        {
            if (this.thread == null)
            {
                return;
            }
            this.thread.Stop();
            this.thread = null;
            this.IsRunningChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Cycle()
        {
            var received = this.thread?.Switch();
            if (received == null || received.Count == 0)
            {
                return;
            }
            this.messages.AddRange(received);
            this.MessagesUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void SendMessage(string message)
        {
            this.thread?.SendMessage(message);
        }
    }
}
