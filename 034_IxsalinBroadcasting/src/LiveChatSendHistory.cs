using System.Collections.Generic;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Messages sent from here and not yet seen coming back from the chat; each is matched once.
    /// </summary>
    internal class LiveChatSendHistory
    {
        private readonly List<string> sent = new List<string>();

        public void Add(string message)
        {
            lock (this.sent) this.sent.Add(message);
        }

        public bool Check(string message)
        {
            lock (this.sent) return this.sent.Remove(message);
        }
    }
}
