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
            : base(ValsaRexClassID.ValsaRexApp, socket)
        {
            this.app = app;
            AddSimpleMethod<ServiceType>(ValsaRexAppMessages.SetServiceType, type => { app.Type = type; });
            AddSimpleMethod<string>(ValsaRexAppMessages.SetRemoteIP, host => { app.RemoteHost = host; });
            AddSimpleMethod<string>(ValsaRexAppMessages.SetConnection, host => { app.SetConnection(host); });
            AddSimpleMethod<bool>(ValsaRexAppMessages.SetAutoScan, autoScan => { app.AutoScan = autoScan; });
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
            SendMessage<ServiceType>(ValsaRexAppMessages.ServiceTypeUpdated, app.Type);
        }

        private void OnRemoteHostChanged()
        {
            SendMessage<string>(ValsaRexAppMessages.RemoteIPUpdated, app.RemoteHost);
        }

        private void OnAutoScanChanged()
        {
            SendMessage<bool>(ValsaRexAppMessages.AutoScanChanged, app.AutoScan);
        }
    }
}
