/*
 * Ties together a network scanner, a remote monitor and a Wi-Fi setup helper, and keeps three
 * settings in a tab-separated file under the common application data folder. The constructor
 * prepares that folder and file with permissions that let every user write them, then builds the
 * three parts and starts the monitor. It loads the settings and only after that hooks Save to the
 * monitor's host and auto-scan events. When the app's scanner finishes with exactly one device,
 * that device goes through SetConnection: an Ethernet device goes to the Wi-Fi setup, and a Wi-Fi
 * device becomes the monitor's host. Type is stored here, while RemoteHost and AutoScan live in
 * the monitor and are forwarded to it.
 */
namespace BraroTro.Core.App {
    using System;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.IO;

    using Ixsalin.Core;

    using ValsaRex.Core;

    using global::BraroTro.Core;

    public class BraroTroApp : IValsaRexApp {
        /// <summary>
        /// These are the keys written before the tab on each settings line. Load matches them
        /// exactly, so renaming one makes existing files lose that setting.
        /// </summary>
        private const string XnAutoScan = "AutoScan";
        private const string XnType = "Type";
        private const string XnRemoteHost = "RemoteHost";

        private ITimingHelper timing;

        private ServiceType type;

        private string saveFile;

        private NetworkScanner networkScanner;
        private RemoteMonitor remoteMonitor;
        private RemoteWifiSetup wifiSetup;

        public event SimpleHandler TypeChanged;
        /// <summary>
        /// These two events are stored on the monitor, so subscribers attach there directly. They
        /// fire whenever the monitor changes host or auto-scan, whether the change comes through
        /// this class or from the monitor itself after a scan.
        /// </summary>
        public event SimpleHandler RemoteHostChanged { add { this.remoteMonitor.HostChanged += value; } remove { this.remoteMonitor.HostChanged -= value; } }
        public event SimpleHandler AutoScanChanged { add { this.remoteMonitor.AutoScanChanged += value; } remove { this.remoteMonitor.AutoScanChanged -= value; } }

        public BraroTroApp(ITimingHelper timing) {
            this.timing = timing;

            this.type = ServiceType.None;

            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixsalin", "ArtemisHscServiceSelector");

            // A folder that already exists keeps whatever ACL it has; only a newly created one
            // gets the Everyone full-control rule.
            if (!Directory.Exists(path)) {
                var ds = new DirectorySecurity();

                ds.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));

                Directory.CreateDirectory(path, ds);
            }

            this.saveFile = Path.Combine(path, "Settings.txt");

            var permCorrect = false;

            // On Windows, an existing settings file must be writable by this user. One of two
            // allow rules must be present: Everyone with full control, or, for a non-admin, the
            // token owner SID with Modify rights. The first matching rule ends the scan.
            if (File.Exists(this.saveFile) && Environment.OSVersion.Platform == PlatformID.Win32NT) {
                var fi = File.GetAccessControl(this.saveFile);
                var everyoneID = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                using (var identity = WindowsIdentity.GetCurrent()) {
                    var currentUserOwnerID = identity.Owner;
                    var principal = new WindowsPrincipal(identity);

                    foreach (AuthorizationRule ar in fi.GetAccessRules(true, true, typeof(SecurityIdentifier))) {
                        var far = (FileSystemAccessRule)ar;

                        if (ar.IdentityReference == everyoneID) {
                            if (far.AccessControlType == AccessControlType.Deny) {
                                continue;
                            }
                            if ((far.FileSystemRights & FileSystemRights.FullControl) != FileSystemRights.FullControl) {
                                continue;
                            }

                            permCorrect = true;
                            break;
                        }
                        else if (ar.IdentityReference == currentUserOwnerID) {
                            // For an administrator the owner rule is never accepted, so an admin
                            // passes only through the Everyone rule or else reaches the rewrite
                            // below.
                            if (principal.IsInRole(WindowsBuiltInRole.Administrator)) {
                                continue; // admins can do this one so ignore check
                            }
                            if (far.AccessControlType == AccessControlType.Deny) {
                                continue;
                            }
                            if ((far.FileSystemRights & FileSystemRights.Modify) != FileSystemRights.Modify) {
                                continue;
                            }

                            permCorrect = true;
                            break;
                        }
                    }

                    // If no rule qualified, an admin replaces the file's access rules with a
                    // single Everyone full-control rule. Anyone else gets
                    // UnauthorizedAccessException, and the app is not built.
                    if (!permCorrect) {
                        if (principal.IsInRole(WindowsBuiltInRole.Administrator)) {
                            var fAccessControl = new FileSecurity();
                            fAccessControl.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                            System.IO.File.SetAccessControl(this.saveFile, fAccessControl);
                        }
                        else {
                            throw new UnauthorizedAccessException("Current user does not have permission to modify this file");
                        }
                    }
                }
            }

            // Load must run after the monitor exists, because it writes the host and auto-scan
            // values into the monitor.
            this.networkScanner = new NetworkScanner(timing);
            this.remoteMonitor = new RemoteMonitor(timing);
            this.remoteMonitor.Start();
            this.wifiSetup = new RemoteWifiSetup(timing);
            this.Load();

            // These handlers are attached after Load so that the property sets made while reading
            // do not trigger Save. Save would reopen the file for writing while the reader still
            // holds it.
            this.remoteMonitor.AutoScanChanged += this.Save;
            this.remoteMonitor.HostChanged += this.Save;

            this.networkScanner.StateChanged += this.OnNetworkScannerStateChanged;
        }

        /// <summary>
        /// This stops only the app's own scanner.
        /// </summary>
        public void Shutdown() {
            this.networkScanner.Shutdown();
        }

        /// <summary>
        /// A missing file is created with Everyone full control and filled by Save with the current
        /// values: AutoScan False, Type None and the monitor's empty host. Otherwise each line is
        /// split on tabs, and only lines with exactly two fields are used, so a host containing a
        /// tab is dropped. Unknown keys are skipped.
        /// </summary>
        private void Load() {
            if (!File.Exists(this.saveFile)) {
                var fAccessControl = new FileSecurity();
                fAccessControl.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));

                using (File.Create(this.saveFile, 1, FileOptions.None, fAccessControl)) {
                }

                this.Save();
            }
            else {
                using (var sr = new StreamReader(this.saveFile)) {
                    while (!sr.EndOfStream) {
                        var line = sr.ReadLine();
                        var items = line.Split('\t');

                        if (items.Length == 2) {
                            switch (items[0]) {
                                case XnAutoScan:
                                bool autoScan;
                                // An unparsable value keeps the monitor's current AutoScan.
                                if (!bool.TryParse(items[1], out autoScan)) {
                                    break;
                                }

                                this.remoteMonitor.AutoScan = autoScan;
                                break;

                                case XnType:
                                ServiceType serviceType;
                                // Example: "Type\tFoo", with no matching enum name, resets type to
                                // None. TypeChanged is not raised because the field is set
                                // directly.
                                if (!Enum.TryParse(items[1], out serviceType)) {
                                    this.type = ServiceType.None;
                                    break;
                                }

                                this.type = serviceType;
                                break;

                                case XnRemoteHost:
                                // Setting the host also moves the monitor to NotAvailable and, if
                                // it is running, makes it try to connect.
                                this.remoteMonitor.Host = items[1];
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the whole file with all three keys in a fixed order. It is called on a Type
        /// change and, through the monitor events, on host or auto-scan changes.
        /// </summary>
        private void Save() {
            using (var sw = new StreamWriter(this.saveFile, false)) {
                sw.WriteLine(string.Format("{0}\t{1}", XnAutoScan, this.remoteMonitor.AutoScan));
                sw.WriteLine(string.Format("{0}\t{1}", XnType, this.type.ToString()));
                sw.WriteLine(string.Format("{0}\t{1}", XnRemoteHost, this.remoteMonitor.Host));
            }
        }

        /// <summary>
        /// When a scan starts, both Wi-Fi setup sockets are closed. On Complete, the app connects
        /// automatically only when exactly one device was found; choosing among several is left to
        /// a caller of SetConnection.
        /// </summary>
        private void OnNetworkScannerStateChanged() {
            switch (this.networkScanner.State) {
                case NetworkScannerState.Scanning:
                this.wifiSetup.CloseSockets();
                break;

                case NetworkScannerState.Complete:
                var connections = this.networkScanner.Connections;
                if (connections.Count != 1) {
                    break; // more than 1 or no connections, do nothing
                }

                this.SetConnection(connections[0].Host);
                break;
            }
        }

        /// <summary>
        /// Acts on every scanned connection whose host matches, so duplicates are each handled, and
        /// an unknown host does nothing. For Ethernet it opens the setup socket and asks the device
        /// for Wi-Fi networks. For Wi-Fi it makes the device the monitor's host and starts the
        /// monitor, which returns at once if it is already running.
        /// </summary>
        public void SetConnection(string host) {
            foreach (var conn in this.networkScanner.Connections) {
                if (conn.Host != host) {
                    continue;
                }

                switch (conn.ConnectionType) {
                    case ValsaRexConnectionType.Ethernet:
                    this.wifiSetup.SetEthernetConnection(conn.Host, conn.Port);
                    break;

                    case ValsaRexConnectionType.Wifi:
                    this.remoteMonitor.Host = conn.Host;
                    this.remoteMonitor.Start();
                    break;
                }
            }
        }

        /// <summary>
        /// Saves only when UpdateStruct reports a change, so assigning the current type writes
        /// nothing.
        /// </summary>
        private void SetType(ServiceType value) {
            if (!this.type.UpdateStruct(value, this.TypeChanged)) {
                return;
            }

            this.Save();
        }

        public ServiceType Type { get { return this.type; } set { this.SetType(value); } }
        /// <summary>
        /// Both setters pass to the monitor; a change there fires its events and so triggers Save.
        /// </summary>
        public string RemoteHost { get { return this.remoteMonitor.Host; } set { this.remoteMonitor.Host = value; } }
        public bool AutoScan { get { return this.remoteMonitor.AutoScan; } set { this.remoteMonitor.AutoScan = value; } }

        public INetworkScanner NetworkScanner { get { return this.networkScanner; } }
        public IRemoteMonitor RemoteMonitor { get { return this.remoteMonitor; } }
        public IRemoteWifiSetup WifiSetup { get { return this.wifiSetup; } }
    }
}
