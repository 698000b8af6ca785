using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.App
{
	public class RemoteManager : ValsaRex.Core.IRemoteManager, IManageableRemoteManager
	{
		private ITimingHelper timing;
		private string name;
		private string host;
		private RemoteManagerState state;
		System.Diagnostics.Stopwatch connectingStopwatch;

		public RemoteManager(ITimingHelper timing)
		{
			this.timing = timing;
			this.name = string.Empty;
			this.host = string.Empty;
			this.state = RemoteManagerState.None;
			connectingStopwatch = new System.Diagnostics.Stopwatch();
			timing.AddRepeat(Cycle, "RemoteManager");
		}
		#region IManageableRemoteManager Members

		public void Cycle()
		{
			switch (state)
			{
				case RemoteManagerState.Connecting:
					if (host != string.Empty)
					{
						ClientSocket socket = new ClientSocket(timing);
						if (socket.TryOpen(host, ValsaRexConstants.ValsaRexPort))
						{
							SetState(RemoteManagerState.Connected);
						}
						else if (connectingStopwatch.ElapsedMilliseconds > 60000)
						{
							SetState(RemoteManagerState.None);
						}
						socket.Close();
					}
					break;
			}
		}

		public void SetConnected(string name, string host)
		{
			this.name = name;
			this.host = host;
			SetState(RemoteManagerState.Connected);
		}

		public void SetConnecting(string name)
		{
			this.name = name;
			this.host = string.Empty;
			SetState(RemoteManagerState.Connecting);
		}
		public void Set(string name, string host)
		{
			this.name = name;
			this.host = host;
			if (host == string.Empty)
			{
				SetState(RemoteManagerState.None);
			}
			else
			{
				connectingStopwatch.Restart();
				SetState(RemoteManagerState.Connecting);
				Cycle();

			}
		}

		public event SimpleHandler StateUpdated;

		private void SetState(RemoteManagerState value)
		{
			Tools.UpdateStruct(ref state, value, StateUpdated);
		}

		#endregion

		#region IRemoteManager Members

		public string Name
		{
			get { return name; }
		}

		#endregion

		#region IRemoteManager Members

		public string Host
		{
			get { return host; }
		}

		#endregion

		#region IRemoteManager Members

		public RemoteManagerState State
		{
			get { return state; }
		}

		#endregion
	}
}
