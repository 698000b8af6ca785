/*
 * Top of a proxy tree: it subscribes to the message IO when built, hands each received message to
 * ProcessMessage, and unsubscribes in DoShutdown; the same IO also serves as the sender.
 */
namespace Ixsalin.Core
{
    public class IxsalinMessageProxyRootBase : IxsalinMessageProxyBase
    {
        IIxsalinMessageIO messageIO;

        protected IxsalinMessageProxyRootBase(int classID, IIxsalinMessageIO messageIO) : base(classID, messageIO)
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
            ProcessMessage(message);
        }
    }
}
