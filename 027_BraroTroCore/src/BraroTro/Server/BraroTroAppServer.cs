using System;
using ValsaRex.Core;
using Ixsalin.Core;
using BraroTro.Core;
using BraroTro.Core.App;
using BraroTro.Core.Server;

namespace BraroTro.Server
{
    public class ValsaRexServerClientAppFactory : IServerClientAppFactory
    {
        private IValsaRexApp app;
        public ValsaRexServerClientAppFactory(IValsaRexApp app)
        {
            this.app = app;
        }

        #region IServerClientAppFactory Members

        public IServerClientApp Create(IIxsalinSocket socket)
        {
            return new BraroTroAppServer(app, socket);
        }

        #endregion
    }
    public class BraroTroAppServer : IxsalinMessageProcessorTopClassBase, IServerClientApp
    {
        private IValsaRexApp app;
        private NetworkScannerServer networkScanner;
        private RemoteMonitorServer remoteMonitor;
        private RemoteWifiSetupServer wifiSetup;
        public BraroTroAppServer(IValsaRexApp app, IIxsalinSocket socket)
            : base(10, socket)
        {
            this.app = app;
            AddSimpleMethod<ServiceType>(201, ServiceType => { app.Type = ServiceType; });
            AddSimpleMethod<string>(202, host => { app.RemoteHost = host; });
            AddSimpleMethod<string>(203, host => { app.SetConnection(host); });
            AddSimpleMethod<bool>(204, autoScan => { app.AutoScan = autoScan; });
            networkScanner = AddClass(new NetworkScannerServer(app.NetworkScanner, socket));
            remoteMonitor = AddClass(new RemoteMonitorServer(app.RemoteMonitor, socket));
            wifiSetup = AddClass(new RemoteWifiSetupServer(app.WifiSetup, socket));
            OnTypeChanged();
            OnRemoteHostChanged();
            OnAutoScanChanged();
            app.TypeChanged += OnTypeChanged;
            app.RemoteHostChanged += OnRemoteHostChanged;
            app.AutoScanChanged += OnAutoScanChanged;
        }

        protected override void DoShutdown()
        {
            networkScanner.Shutdown();
            remoteMonitor.Shutdown();
            app.TypeChanged -= OnTypeChanged;
            app.RemoteHostChanged -= OnRemoteHostChanged;
            app.AutoScanChanged -= OnAutoScanChanged;
        }
        private void OnTypeChanged()
        {
            SendMessage<ServiceType>(101, app.Type);
        }

        private void OnRemoteHostChanged()
        {
            SendMessage<string>(102, app.RemoteHost);
        }

        private void OnAutoScanChanged()
        {
            SendMessage<bool>(103, app.AutoScan);
        }
    }
}
