using Ixsalin.Core;
using System.Diagnostics;
using ValsaRex.Core;

namespace BraroTro.Core.App
{
	public class ValsaRexClientAuthoriser
	{
		private enum Stage
		{
			WaitingForWelcome,
			WaitingForConfirmation,
			Finished
		}
		private volatile bool authorised;
		private string host;
		private IIxsalinSocket socket;
		private Stage stage;
		private IxsalinMessageParser parser;
		private IxsalinMessageSender messageSender;
		private ValsaRexConnectionType connectionType;

		public ValsaRexClientAuthoriser(IIxsalinSocket socket)
		{
			this.host = string.Empty;
			this.socket = socket;
			this.stage = Stage.WaitingForWelcome;
			this.authorised = false;
			this.connectionType = ValsaRexConnectionType.Unknown;
			messageSender = new IxsalinMessageSender(socket);
			parser = new IxsalinMessageParser(socket);
			parser.MessageReceived += OnMessageReceived;
		}

		public void Shutdown()
		{
			parser.Shutdown();
			parser.MessageReceived -= OnMessageReceived;
		}
		public bool Authorise(string host)
		{
			this.host = host;
			this.stage = Stage.WaitingForWelcome;
			this.authorised = false;
			this.connectionType = ValsaRexConnectionType.Unknown;
			RunAuth();
			return IsAuthorised;
		}

		private void RunAuth()
		{
			var sw = Stopwatch.StartNew();
			while (sw.ElapsedMilliseconds < 20000)
			{
				if (authorised) break;
			}
			stage = Stage.WaitingForWelcome; // the next socket's welcome may come before Authorise is called again
		}

		private void OnMessageReceived(IIxsalinMessage message)
		{
			switch (stage)
			{
				case Stage.WaitingForWelcome:
					if (CheckWelcome(message))
					{
						stage = Stage.WaitingForConfirmation;
						messageSender.Send(new IxsalinMessage<string>(MessageID.ValsaRexAuthClassID, MessageID.WelcomeIPAddress, host));
					}
					break;
				case Stage.WaitingForConfirmation:
					if (CheckConfirmation(message))
					{
						stage = Stage.Finished;
					}
					break;
			}
		}

		private bool CheckWelcome(IIxsalinMessage message)
		{
			if (message.IsMatch(MessageID.ValsaRexAuthClassID, MessageID.WelcomeID))
			{
				var bytes = message.Bytes;
				int index = 0;
				if (IxsalinMessageHelper.ReadString(bytes, ref index) == "WelcomeToValsaRex")
				{
					return true;
				}
			}
			return false;
		}

		private bool CheckConfirmation(IIxsalinMessage message)
		{
			if (message.IsMatch(MessageID.ValsaRexAuthClassID, MessageID.WelcomeConfirmation))
			{
				var bytes = message.Bytes;
				int index = 0;
				if (IxsalinMessageHelper.ReadBool(bytes, ref index))
				{
					connectionType = ValsaRexConnectionType.Wifi;
				}
				else
				{
					connectionType = ValsaRexConnectionType.Ethernet;
				}
				authorised = true;
				return true;
			}
			return false;
		}

		public bool IsAuthorised
		{
			get
			{
				return authorised;
			}
		}
		public ValsaRexConnectionType ConnectionType
		{
			get
			{
				return connectionType;
			}
		}
	}
}
