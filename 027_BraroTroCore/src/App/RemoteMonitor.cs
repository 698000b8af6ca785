/*
 * Watches one remote host over a client socket and, when asked, finds a host by scanning the
 * network. A repeating timer task drives Cycle, which does nothing until Start. After that it
 * moves between NotSet, NotAvailable, Available and ShuttingDown by trying to open the socket and
 * checking that it stays connected. With AutoScan on and the host unreachable, Cycle starts a scan
 * on the monitor's own scanner. The scan result picks a host, which puts the state back to
 * NotAvailable for a new connection attempt.
 */
namespace BraroTro.Core.App {
    using System;

    using Ixsalin.Core;

    using ValsaRex.Core;

    using global::BraroTro.Core;

    public class RemoteMonitor : IRemoteMonitor {
        private ITimingHelper timing;

        private string host;
        private bool isRunning;
        private bool autoScan;

        private RemoteMonitorState state;
        private RemoteMonitorAutoScanState autoScanState;

        private ClientSocket clientSocket;
        private IxsalinMessageSender messageSender;

        private DateTime nextScanTime;
        private NetworkScanner networkScanner;

        public RemoteMonitor(ITimingHelper timing) {
            this.timing = timing;

            this.host = string.Empty;
            this.state = RemoteMonitorState.NotSet;
            this.autoScanState = RemoteMonitorAutoScanState.NotScanning;
            this.isRunning = false;
            this.autoScan = false;

            this.clientSocket = new ClientSocket(timing);
            this.messageSender = new IxsalinMessageSender(this.clientSocket);

            // The first automatic scan waits at least two minutes after construction.
            this.nextScanTime = DateTime.Now.AddMinutes(2);

            this.networkScanner = new NetworkScanner(timing);
            this.networkScanner.StateChanged += this.OnNetworkScannerStateChanged;

            // Cycle runs on this timer from construction but returns at once until Start sets
            // isRunning.
            timing.AddRepeatMS(this.Cycle, 2000, "RemoteMonitor");
        }

        private void Cycle() {
            if (!this.isRunning) {
                return; // don't do anything if we're not running
            }

            switch (this.state) {
                case RemoteMonitorState.NotSet:
                break; // we don't have a host to connect to do nothing!

                case RemoteMonitorState.NotAvailable:
                if (this.clientSocket.TryOpen(this.host, ValsaRexConstants.ValsaRexPort)) {
                    this.SetState(RemoteMonitorState.Available);
                }
                break;

                // While connected, any automatic scan is stopped, and once the socket reports
                // disconnected the next cycle goes back to trying to open it. ShuttingDown is
                // handled the same way, so after the remote shuts down the monitor ends in
                // NotAvailable and retries.
                case RemoteMonitorState.Available:
                case RemoteMonitorState.ShuttingDown:
                this.networkScanner.StopScan();
                if (!this.clientSocket.IsConnected.Value) {
                    this.SetState(RemoteMonitorState.NotAvailable);
                }
                break;
            }

            this.CheckAutoScan();
        }

        /// <summary>
        /// Scans only when enabled, when a host is set but unreachable, and when the wait has
        /// passed; the next scan is then one minute later. Example: the host changes at T, so the
        /// first scan comes after T+2 min, then about one a minute while still NotAvailable,
        /// checked on every cycle.
        /// </summary>
        private void CheckAutoScan() {
            if (!this.autoScan) {
                return; // we don't care about auto scanning
            }

            if (this.state != RemoteMonitorState.NotAvailable) {
                return; // we don't try to connect to people until our state is back to normal!
            }

            if (DateTime.Now > this.nextScanTime) {
                this.networkScanner.Scan();

                this.nextScanTime = DateTime.Now.AddMinutes(1);
            }
        }

        private void OnNetworkScannerStateChanged() {
            switch (this.networkScanner.State) {
                case NetworkScannerState.Scanning:
                this.SetAutoScanState(RemoteMonitorAutoScanState.Scanning);
                break;

                case NetworkScannerState.Complete:
                this.SetAutoScanState(RemoteMonitorAutoScanState.NotScanning);
                var connections = this.networkScanner.Connections;

                switch (connections.Count) {
                    case 0:
                    break; // we didn't find any connections, do nothing

                    case 1:
                    this.SetHost(this.networkScanner.Connections[0].Host); // we found 1, set it as the host name!
                    break;

                    // With several results, the first Wi-Fi one wins, or else the first in the
                    // list. Example: Ethernet A, Wi-Fi B and Wi-Fi C gives B; two Ethernet results
                    // give the first.
                    default:
                    // favour wifi connections!
                    var chosen = connections[0];
                    foreach (var c in connections) {
                        if (c.ConnectionType != ValsaRexConnectionType.Wifi) {
                            continue;
                        }

                        chosen = c; // we found 1, use it as the host name!
                        break;
                    }
                    this.SetHost(chosen.Host);
                    break;
                }
                break;

                // we don't care about anything else
                default:
                this.SetAutoScanState(RemoteMonitorAutoScanState.NotScanning);
                break;
            }
        }

        /// <summary>
        /// Runs a cycle at once so that a known host is tried without waiting for the timer.
        /// </summary>
        public void Start() {
            if (this.isRunning) {
                return; // we're already running!
            }

            this.isRunning = true;

            this.Cycle();
        }

        /// <summary>
        /// Closes the socket but leaves the state as it is.
        /// </summary>
        public void Stop() {
            if (!this.isRunning) {
                return; // we're not running, we can't stop!
            }

            this.isRunning = false;
            this.clientSocket.Close();
        }

        /// <summary>
        /// Sends the shutdown message under ValsaRexClassID over the monitored socket, then marks
        /// the state ShuttingDown. Cycle moves to NotAvailable once the socket drops.
        /// </summary>
        public void ShutdownRemote() {
            this.messageSender.Send(new IxsalinMessage(MessageID.ValsaRexClassID, MessageID.Shutdown));
            this.SetState(RemoteMonitorState.ShuttingDown);
            // we won't stop the client, because ixsalin will just fix it if it's still running!
        }

        public event SimpleHandler HostChanged;

        /// <summary>
        /// Any real change postpones the next auto scan by two minutes. An empty host means NotSet;
        /// any other value restarts from NotAvailable and runs a cycle immediately, which tries to
        /// connect if the monitor is running.
        /// </summary>
        private void SetHost(string value) {
            if (!Tools.UpdateString(ref this.host, value, this.HostChanged)) {
                return;
            }

            this.nextScanTime = DateTime.Now.AddMinutes(2);

            if (this.host == string.Empty) {
                this.SetState(RemoteMonitorState.NotSet);
                return;
            }

            this.SetState(RemoteMonitorState.NotAvailable);
            this.Cycle();
        }

        public event SimpleHandler AutoScanChanged;

        /// <summary>
        /// Turning auto scan off also stops a scan in progress. Turning it on only lets
        /// CheckAutoScan start a scan when one is due.
        /// </summary>
        public void SetAutoScan(bool autoScan) {
            if (!this.autoScan.UpdateStruct(autoScan, this.AutoScanChanged)) {
                return;
            }

            if (!autoScan) {
                this.networkScanner.StopScan();
            }
        }

        public event SimpleHandler StateChanged;

        private void SetState(RemoteMonitorState value) {
            this.state.UpdateStruct(value, this.StateChanged);
        }

        public event SimpleHandler AutoScanStateChanged;

        private void SetAutoScanState(RemoteMonitorAutoScanState value) {
            this.autoScanState.UpdateStruct(value, this.AutoScanStateChanged);
        }

        public string Host { get { return this.host; } set { this.SetHost(value); } }
        public bool AutoScan { get { return this.autoScan; } set { this.SetAutoScan(value); } }
        public RemoteMonitorState State { get { return this.state; } set { this.SetState(value); } }
        public RemoteMonitorAutoScanState AutoScanState { get { return this.autoScanState; } }
    }
}
