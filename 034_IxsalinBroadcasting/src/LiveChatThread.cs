/*
 * Polls a YouTube live chat on its own background thread and lets callers post messages to it.
 * Each pass waits up to 500 ms for a send request, sends any queued messages, then lists the chat.
 * Only items newer than the last seen id are appended to a shared message list, which callers
 * drain with Switch. A message sent through SendMessage is shown at once as "You" and kept in a
 * send history, so its echo from the channel's own author is dropped when a later poll returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;
using Ixsalin.Core;
using System.Threading;

namespace Ixsalin.Broadcasting
{
    internal class LiveChatThread
    {

        /// <summary>
        /// Cleared by Stop, but the loop checks it only once per pass, so the thread ends after
        /// finishing its current wait, send and poll.
        /// </summary>
        private bool isRunning;
        private string channelID;
        private string liveChatID;
        private YouTubeService youTubeService;

        /// <summary>
        /// Id of the newest item from the last successful poll; it stays empty until a page with
        /// items arrives.
        /// </summary>
        private string lastID;

        private SimpleArray<ChatMessage> receivedBuffer;
        private SwitchList<IChatMessage, ChatMessage> messages;


        private SwitchList<LiveChatMessage> toSend;
        private LiveChatSendHistory sendHistory;
        private AutoResetEvent sendRequested;


        public LiveChatThread(YouTubeService youTubeService, string channelID, string liveChatID)
        {

            this.youTubeService = youTubeService;
            this.channelID = channelID;
            this.liveChatID = liveChatID;

            this.isRunning = true;
            // Starts signalled, so the first pass sends at once instead of waiting; after that
            // only SendMessage sets it.
            this.sendRequested = new AutoResetEvent(true);
            this.messages = new SwitchList<IChatMessage, ChatMessage>();
            this.receivedBuffer = new SimpleArray<ChatMessage>();

            this.toSend = new SwitchList<LiveChatMessage>();
            this.sendHistory = new LiveChatSendHistory();

            // The thread starts as soon as the object is built, so polling needs no separate start
            // call.
            new Thread(this.THREAD_MAIN) { Name = "LiveChatThread" }.Start();
        }

        public void Stop()
        {
            this.isRunning = false;
        }

        private void THREAD_MAIN()
        {

            while (this.isRunning)
            {

                // This wait also paces polling: with nothing to send, each pass pauses up to 500
                // ms before listing the chat.
                if (this.sendRequested.WaitOne(500))
                {
                    this.SendPending();
                }

                // Any failure while listing or adding is swallowed and lastID stays unchanged, so
                // the next pass reads again from the same point.
                try
                {
                    var list = youTubeService.LiveChatMessages.List(this.liveChatID, "id, snippet, authorDetails").Execute();
                    var count = list.Items.Count;
                    if (count == 0) continue;

                    var startIndex = 0;
                    // Scans from the end for the last seen id; if it is absent, startIndex stays 0
                    // and the whole page is added. With ids A, B, C, D and lastID B, startIndex
                    // becomes 2, so only C and D are added.
                    if (!String.IsNullOrEmpty(this.lastID))
                    {
                        for (var i = count - 1; i >= 0; i--)
                        {
                            if (list.Items[i].Id == this.lastID) { startIndex = i + 1; break; }
                        }
                    }

                    THREAD_AddToCurrent(list, startIndex);
                    this.lastID = list.Items.Last().Id;
                }
                catch(Exception)
                {

                }

            }

        }
        private void THREAD_AddToCurrent(LiveChatMessageListResponse response, int startIndex)
        {
            this.receivedBuffer.Clear();

            var count = response.Items.Count;
            for (var i = startIndex; i < count; i++)
            {

                var receiveMessage = response.Items[i];
                var message = receiveMessage.Snippet.DisplayMessage;

                // Own messages are recognised by the author's channel id matching the one passed
                // to the constructor.
                var isMe = String.Compare(receiveMessage.AuthorDetails.ChannelId, this.channelID) == 0;

                if (isMe)
                {
                    // A match in the send history means SendMessage already showed this line
                    // locally, so its echo is skipped.
                    if (this.sendHistory.Check(message))
                    {
                        continue;
                    }
                }

                this.receivedBuffer.Add(new ChatMessage(receiveMessage.Id, isMe ? "You" : receiveMessage.AuthorDetails.DisplayName, message, isMe), true);
            }

            this.messages.AddRange(this.receivedBuffer);
        }

        /// <summary>
        /// Hands the gathered messages to the caller through the message list's own Switch.
        /// </summary>
        public IArray<IChatMessage> Switch()
        {
            return this.messages.Switch();
        }

        public void SendMessage(string message)
        {

            var toAdd = new LiveChatMessage();
            toAdd.Snippet = new LiveChatMessageSnippet();
            toAdd.Snippet.LiveChatId = this.liveChatID;
            toAdd.Snippet.Type = "textMessageEvent";
            toAdd.Snippet.TextMessageDetails = new LiveChatTextMessageDetails();
            toAdd.Snippet.TextMessageDetails.MessageText = message;

            // Kept in the history before it can be sent, so its echo is always recognised.
            this.sendHistory.Add(message);
            this.toSend.Add(toAdd);
            // Shown at once with an empty id, before the queued send happens.
            this.messages.Add(new ChatMessage(String.Empty, "You", message, true));

            this.sendRequested.Set();
        }

        private void SendPending()
        {
            var messages = this.toSend.Switch();
            var length = messages.Count;

            for (var i = 0; i < length; i++)
            {
                try
                {
                    // Each queued message is tried once; a failure becomes a "Message not sent"
                    // line in the chat list instead of a retry.
                    this.youTubeService.LiveChatMessages.Insert(messages[i], "snippet").Execute();
                }
                catch(Exception)
                {
                    this.messages.Add(new ChatMessage(String.Empty, "You", "Message not sent: " + messages[i].Snippet.TextMessageDetails.MessageText, true));
                }
            }
        }

    }

}
