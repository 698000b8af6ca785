/*
 * Guides a remote device onto a Wi-Fi network over a separate Ethernet connection. A nested
 * processor, bound to the Ethernet socket, sends the search and join commands and parses two
 * replies: the list of networks, and the address the device got on Wi-Fi. The outer class tracks
 * Idle, Searching, Connecting, Connected and FailedToConnect. After a join command, Cycle waits
 * for that address on each tick and keeps trying a second socket to it for up to one minute.
 * SetToEthernet skips Wi-Fi and marks the Ethernet host itself as connected.
 */
namespace BraroTro.Core.App {
    using System;

    using Ixsalin.Core;

    using ValsaRex.Core;

    using global::BraroTro.Core;

    public class RemoteWifiSetup : IRemoteWifiSetup {
        /// <summary>
        /// Handles messages of class ValsaRexClassID and reads only the two registered reply IDs.
        /// Every send goes out on the socket given to the base.
        /// </summary>
        private class RemoteWifiMessageProcessor : IxsalinMessageProcessorTopClassBase {
            private string wifiIPAddress;
            private SimpleArray<IRemoteWifiConnection> connections;

            public event SimpleHandler WifiIPAddressUpdated;
            public event SimpleHandler ConnectionsUpdated;

            public RemoteWifiMessageProcessor(IIxsalinSocket socket)
              : base(MessageID.ValsaRexClassID, socket) {
                this.wifiIPAddress = string.Empty;
                this.connections = new SimpleArray<IRemoteWifiConnection>();

                this.AddMethod(MessageID.AvailableWifiList, this.OnAvailableConnections);
                this.AddMethod(MessageID.WLAN0Address, this.OnWLAN0Address);
            }

            public string WifiIPAddress { get { return this.wifiIPAddress; } }
            public IArray<IRemoteWifiConnection> Connections { get { return this.connections; } }

            public void Search() {
                this.SendMessage(MessageID.SearchWifi);
            }

            public void SetWifiNoPassword(string name) {
                this.SendMessage(MessageID.SetWifiNoPassword, name);
            }

            public void SetWifiWithPassword(string name, string password) {
                this.SendMessage(MessageID.SetWifiWithPassword, name, password);
            }

            /// <summary>
            /// The reply holds an int count, then for each network a string name and a bool saying
            /// whether it needs a password, read in sequence as index advances. The list is cleared
            /// first, so each reply replaces the previous one rather than adding to it.
            /// </summary>
            private bool OnAvailableConnections(IIxsalinMessage message) {
                var bytes = message.Bytes;

                this.connections.Clear();

                var index = 0;
                var count = IxsalinMessageHelper.ReadInt(bytes, ref index);
                for (var i = 0; i < count; ++i) {
                    var name = IxsalinMessageHelper.ReadString(bytes, ref index);
                    var hasPassword = IxsalinMessageHelper.ReadBool(bytes, ref index);

                    this.connections.Add(new RemoteWifiConnection(name, hasPassword));
                }

                this.ConnectionsUpdated.FireHandler();

                return true;
            }

            /// <summary>
            /// Only a reply with four dot-separated parts is stored. Anything else asks the device
            /// for its address again, so the outer Cycle keeps waiting until a usable address
            /// arrives or the minute runs out.
            /// </summary>
            private bool OnWLAN0Address(IIxsalinMessage message) {
                var index = 0;
                var remoteIP = IxsalinMessageHelper.ReadString(message.Bytes, ref index);

                var parts = remoteIP.Split('.');
                if (parts.Length != 4) {
                    this.SendMessage(MessageID.RefreshWLAN0Address);
                }
                else {
                    this.wifiIPAddress = remoteIP;

                    this.WifiIPAddressUpdated.FireHandler();
                }

                return true;
            }
        }

        private RemoteWifiSetupState state;
        private string remoteIPAddress;

        private RemoteWifiMessageProcessor messageProcessor;
        private ClientSocket ethernetConnection;
        private ClientSocket wifiConnection;

        private bool withPassword;
        private string wifiName;
        private string wifiPassword;
        private DateTime reconnectTime;
        private DateTime giveUpTime;

        public event SimpleHandler StateChanged;

        public RemoteWifiSetup(ITimingHelper timing) {
            this.withPassword = false;
            this.wifiName = string.Empty;
            this.wifiPassword = string.Empty;
            this.remoteIPAddress = string.Empty;
            this.state = RemoteWifiSetupState.Idle;

            // we seperate these two socket connections, because we want to keep the ethernet connection purley for setting wifi information
            this.ethernetConnection = new ClientSocket(timing);
            // The Wi-Fi socket is opened only in Cycle, to check that the device can be reached at
            // its new address.
            this.wifiConnection = new ClientSocket(timing);
            this.messageProcessor = new RemoteWifiMessageProcessor(this.ethernetConnection);
            this.messageProcessor.ConnectionsUpdated += this.OnMessageProcessorConnectionsUpdated;
            this.messageProcessor.WifiIPAddressUpdated += this.OnMessageProcessorWifiIPAddressUpdated;

            timing.AddRepeat(this.Cycle, "RemoteWifiSetup");
        }

        public void CloseSockets() {
            this.ethernetConnection.Close();
            this.wifiConnection.Close();
        }

        /// <summary>
        /// Acts only while Connecting. Past giveUpTime it fails; before that it waits for the
        /// device's address, then tries the Wi-Fi socket whenever now is past reconnectTime. A
        /// failed try moves reconnectTime on by five seconds from its previous value, not from now.
        /// Example: Connecting is entered at T and the address arrives at T+12, so tries run on
        /// successive ticks until reconnectTime passes now, then about every five seconds up to
        /// T+60.
        /// </summary>
        private void Cycle() {
            if (this.state != RemoteWifiSetupState.Connecting) {
                return;
            }

            var time = DateTime.Now;
            if (time > this.giveUpTime) {
                this.SetState(RemoteWifiSetupState.FailedToConnect);
            }
            else {
                if (string.IsNullOrEmpty(this.remoteIPAddress)) {
                    return;
                }

                if (time > this.reconnectTime) {
                    if (this.wifiConnection.TryOpen(this.remoteIPAddress, ValsaRexConstants.ValsaRexPort)) {
                        this.SetState(RemoteWifiSetupState.Connected);
                    }
                    else {
                        this.reconnectTime = this.reconnectTime.AddSeconds(5);
                    }
                }
            }
        }

        /// <summary>
        /// Entering Connecting restarts the clock: the first try is allowed immediately, and the
        /// attempt gives up after one minute. Other transitions leave both times alone.
        /// </summary>
        private void SetState(RemoteWifiSetupState value) {
            if (this.state.UpdateStruct(value, this.StateChanged)) {
                if (state == RemoteWifiSetupState.Connecting) {
                    this.reconnectTime = DateTime.Now;
                    this.giveUpTime = this.reconnectTime.AddMinutes(1);
                }
            }
        }

        public RemoteWifiSetupState State { get { return this.state; } }
        public string RemoteIPAddress { get { return this.remoteIPAddress; } }

        public IArray<IRemoteWifiConnection> WifiConnections { get { return this.messageProcessor.Connections; } }
        public string ConnectedWifiName { get { return this.wifiName; } }
        public string ConnectedWifiIPAddress { get { return this.remoteIPAddress; } }

        /// <summary>
        /// Ignored while a search is pending. The state stays Searching until the network list
        /// arrives, which sets Idle.
        /// </summary>
        public void Search() {
            if (this.state == RemoteWifiSetupState.Searching) {
                return;
            }

            this.SetState(RemoteWifiSetupState.Searching);
            this.messageProcessor.Search();
        }

        /// <summary>
        /// Returns false and sends nothing when the Ethernet socket cannot be opened; otherwise the
        /// network search starts at once.
        /// </summary>
        public bool SetEthernetConnection(string host, int port) {
            if (!this.ethernetConnection.TryOpen(host, port)) {
                return false;
            }

            this.Search();

            return true;
        }

        /// <summary>
        /// Uses the Ethernet socket's host as the remote address and reports Connected directly,
        /// without Cycle or the Wi-Fi socket.
        /// </summary>
        public void SetToEthernet() {
            this.withPassword = false;
            this.wifiName = "Ethernet";
            this.remoteIPAddress = this.ethernetConnection.Host;
            this.SetState(RemoteWifiSetupState.Connected);
        }

        /// <summary>
        /// Clearing the address first makes Cycle wait for a fresh one from the device instead of
        /// connecting to the old one.
        /// </summary>
        public void SetWifiNoPassword(string name) {
            this.withPassword = false;
            this.wifiName = name;
            this.remoteIPAddress = string.Empty;
            this.SetState(RemoteWifiSetupState.Connecting);

            this.messageProcessor.SetWifiNoPassword(name);
        }

        public void SetWifiWithPassword(string name, string password) {
            this.withPassword = true;
            this.wifiName = name;
            this.wifiPassword = password;
            this.remoteIPAddress = string.Empty;
            this.SetState(RemoteWifiSetupState.Connecting);

            this.messageProcessor.SetWifiWithPassword(name, password);
        }

        /// <summary>
        /// Repeats the last join with the stored name and, if one was used, the stored password.
        /// This also restarts the one-minute window.
        /// </summary>
        public void Resend() {
            if (this.withPassword) {
                this.SetWifiWithPassword(this.wifiName, this.wifiPassword);
            }
            else {
                this.SetWifiNoPassword(this.wifiName);
            }
        }

        /// <summary>
        /// A received network list ends a search, and it also moves any other state, including
        /// Connecting, to Idle.
        /// </summary>
        private void OnMessageProcessorConnectionsUpdated() {
            this.SetState(RemoteWifiSetupState.Idle);
        }

        /// <summary>
        /// Only stores the address; Cycle picks it up on its next tick.
        /// </summary>
        private void OnMessageProcessorWifiIPAddressUpdated() {
            this.remoteIPAddress = this.messageProcessor.WifiIPAddress;
        }
    }
}
