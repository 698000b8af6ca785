/*
 * Mirrors the Wi-Fi setup of a remote device. The command methods only send messages and never
 * touch local fields. All cached data comes from the StateChanged message, which is decoded by
 * hand instead of through update values. Each such message overwrites the state, the connected
 * network name and its IP address, replaces the whole network list, and then raises StateChanged.
 */
using System;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class RemoteWifiSetupProxy : IxsalinMessageProcessorClassBase, IRemoteWifiSetup
    {
        public event SimpleHandler StateChanged;

        private RemoteWifiSetupState state;
        private String connectedWifiName;
        private String connectedWifiIPAddress;
        private readonly SimpleArray<IRemoteWifiConnection> connections; 

        public RemoteWifiSetupState State { get { return state; } }
        public IArray<IRemoteWifiConnection> WifiConnections { get { return connections; } }
        public String ConnectedWifiName { get { return connectedWifiName; } }
        public String ConnectedWifiIPAddress { get { return connectedWifiIPAddress; } }

        public RemoteWifiSetupProxy(IIxsalinSocket socket)
            : base(ValsaRexClassID.ValsaRexConnectionRemoteWifiSetup, socket)
        {
            // These are the defaults until the first StateChanged message arrives.
            state = RemoteWifiSetupState.Idle;
            connectedWifiName = String.Empty;
            connectedWifiIPAddress = String.Empty;
            connections = new SimpleArray<IRemoteWifiConnection>();
            AddMethod(RemoteWifiSetupMessages.StateChanged, OnStateChanged);
        }

        public void Search() { SendMessage(RemoteWifiSetupMessages.Search); }
        public void SetToEthernet() { SendMessage(RemoteWifiSetupMessages.SetToEthernet); }
        public void SetWifiNoPassword(String name) { SendMessage(RemoteWifiSetupMessages.SetWifiNoPassword, name); }
        /// <summary>
        /// The name and the password go as separate message arguments in this order.
        /// </summary>
        public void SetWifiWithPassword(String name, String password) { SendMessage(RemoteWifiSetupMessages.SetWifiWithPassword, name, password); }
        public void Resend() { SendMessage(RemoteWifiSetupMessages.Resend); }

        private Boolean OnStateChanged(IIxsalinMessage message)
        {
            Int32 index = 0;
            // The payload order is state, network name, IP address, then the network array. The
            // shared index moves through each read in turn, so the order must match the sender.
            state = IxsalinMessageHelper.Read<RemoteWifiSetupState>(message, ref index);
            connectedWifiName = IxsalinMessageHelper.ReadString(message.Bytes, ref index);
            connectedWifiIPAddress = IxsalinMessageHelper.ReadString(message.Bytes, ref index);
            IArray<RemoteWifiConnection> list = IxsalinMessageHelper.ReadArray<RemoteWifiConnection>(message, ref index);
            // The list is replaced wholesale, and the event fires on every message whether or not
            // any value differs.
            this.connections.Clear();
            this.connections.AddRange(list, true);
            Tools.FireHandler(StateChanged);
            return true;
        }
    }
}
