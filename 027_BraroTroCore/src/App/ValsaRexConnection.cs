using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.App
{
    public class ValsaRexConnection : IValsaRexConnection, IValsaRexConnectionDetails
    {
        private ITimingHelper timing;
        private string host;
        private ValsaRexConnectionState state;
        private RemoteWifiSetup wifiSetup;

        public ValsaRexConnection(ITimingHelper timing)
        {
            this.timing = timing;
            this.host = string.Empty;
            this.state = ValsaRexConnectionState.NotSet;
            this.wifiSetup = new RemoteWifiSetup(timing);
        }

        #region IValsaRexConnection Members

        public void Clear()
        {
            wifiSetup.CloseSockets();
            SetState(ValsaRexConnectionState.NotSet);
        }

        public void Set(string host, int port)
        {
            this.host = host;
            if (wifiSetup.SetEthernetConnection(host, port))
            {
                SetState(ValsaRexConnectionState.Set);
            }
            else
            {
                SetState(ValsaRexConnectionState.NotSet);
            }
        }

        public bool AssertConnected()
        {
            return true;
        }

        public event SimpleHandler StateChanged;

        #endregion

        private void SetState(ValsaRexConnectionState state)
        {
            Tools.UpdateStruct(ref this.state, state, StateChanged);
        }

        #region IValsaRexConnection Members


        public string Name
        {
            get { return "Raspberry Pi"; }
        }

        #endregion

        #region IValsaRexConnection Members

        public string Host { get { return host; } }

        #endregion

        #region IValsaRexConnection Members

        public ValsaRexConnectionState State
        {
            get { return state; }
        }

        #endregion

        #region IValsaRexConnection Members


        public IRemoteWifiSetup WifiSetup
        {
            get { return wifiSetup; }
        }
        #endregion
    }
}
