/*
 * Subscribes to the message IO on construction, writes each received message's class and method
 * IDs to the console, and passes the message to ProcessMessage. DoShutdown removes the
 * subscription, so no further messages are handled.
 */
using System;

namespace Ixsalin.Core
{
    public class IxsalinMessageStubRootBase : IxsalinMessageStubBase
    {
        IIxsalinMessageIO messageIO;

        protected IxsalinMessageStubRootBase(int classID, IIxsalinMessageIO messageIO) :
            base(classID, messageIO)
        {
            this.messageIO = messageIO;
            messageIO.MessageReceived += OnMessageReceived;
        }

        protected override void DoShutdown()
        {
            messageIO.MessageReceived -= OnMessageReceived;
        }

        void OnMessageReceived(IIxsalinMessage message)
        {
            Console.WriteLine(string.Format("Message Received: {0} {1}", message.Header.ClassID, message.Header.MethodID));

            ProcessMessage(message);
        }
    }
}
