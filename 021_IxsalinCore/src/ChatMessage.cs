using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class implements the IChatMessage interface.
    /// </summary>
    public class ChatMessage : IChatMessage
    {
        /// <summary>
        /// Defines a new IChatMessage implementation.
        /// </summary>
        /// <param name="id">This is the user's identifier.</param>
        /// <param name="name">This is the display name.</param>
        /// <param name="message">This is the actual message.</param>
        /// <param name="isUser">True if it's from the user of this application.</param>
        public ChatMessage(string id, string name, string message, bool isUser)
        {
            ID = id;
            Name = name;
            Message = message;
            IsUser = isUser;
        }

        /// <summary>
        /// See IChatMessage.ID for info.
        /// </summary>
        public string ID
        {
            get;
            private set;
        }

        /// <summary>
        /// See IChatMessage.Name for info.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// See IChatMessage.Message for info.
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// See IChatMessage.IsUser for info.
        /// </summary>
        public bool IsUser
        {
            get;
            private set;
        }
    }
}
