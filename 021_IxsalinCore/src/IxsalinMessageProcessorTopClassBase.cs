/*
 * Root of a processor tree: it creates a parser on its socket and passes every parsed message into
 * ProcessMessage, discarding the result, while IsConnected exposes the socket's connection state.
 */
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageProcessorTopClassBase
		: IxsalinMessageProcessorClassBase
	{
		IIxsalinSocket				socket;
		IxsalinMessageParser		parser;

		public IxsalinMessageProcessorTopClassBase(int classID, IIxsalinSocket socket)
			: base(classID, socket)
		{
			this.socket = socket;

			parser = new IxsalinMessageParser(socket);
			parser.MessageReceived += m => ProcessMessage(m);
		}

		#region Properties

		public ISmartHandler<bool> IsConnected
		{
			get { return socket.IsConnected; }
		}
		#endregion
	}
}
