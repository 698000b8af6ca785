/*
 * Bundles sending and receiving over one socket: Send goes to an IxsalinMessageSender, and
 * MessageReceived subscriptions pass straight to an IxsalinMessageParser fed by the bytes that
 * same socket receives.
 */
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageIO
		: IIxsalinMessageIO, IIxsalinMessageSender, IIxsalinMessageReceiver
	{
		IxsalinMessageSender messageSender;
		IxsalinMessageParser messageParser;

		public IxsalinMessageIO(IIxsalinSocket socket)
		{
			messageSender = new IxsalinMessageSender(socket);
			messageParser = new IxsalinMessageParser(socket);
		}

		public void Send(IIxsalinMessage message)
		{
			messageSender.Send(message);
		}

		public event IxsalinMessageHandler MessageReceived
		{
			add
			{
				messageParser.MessageReceived += value;
			}
			remove
			{
				messageParser.MessageReceived -= value;
			}
		}
	}
}
