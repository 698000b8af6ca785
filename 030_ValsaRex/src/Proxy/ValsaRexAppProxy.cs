using System;
using Ixsalin.Core;
using ValsaRex.Core;

namespace ValsaRex.Proxy
{
    public class ValsaRexAppProxy : IxsalinMessageProcessorTopClassBase, IValsaRexClientApp
    {
        private readonly UpdateVal<ServiceType> type;
        private readonly UpdateVal<String> remoteHost;
        private readonly UpdateVal<Boolean> autoScan;
        private readonly NetworkScannerProxy networkScanner;
        private readonly RemoteMonitorProxy remoteMonitor;
        private readonly RemoteWifiSetupProxy wifiSetup;

        public event SimpleHandler TypeChanged;
        public event SimpleHandler RemoteHostChanged;
        public event SimpleHandler AutoScanChanged;

        public ServiceType Type { get { return type; } set { Set(type, value, ValsaRexAppMessages.SetServiceType, TypeChanged); } }
        public String RemoteHost { get { return remoteHost; } set { Set(remoteHost, value, ValsaRexAppMessages.SetRemoteIP, RemoteHostChanged); } }
        public Boolean AutoScan { get { return autoScan; } set { Set(autoScan, value, ValsaRexAppMessages.SetAutoScan, AutoScanChanged); } }

        public INetworkScanner NetworkScanner { get { return networkScanner; } }
        public IRemoteMonitor RemoteMonitor { get { return remoteMonitor; } }
        public IRemoteWifiSetup WifiSetup { get { return wifiSetup; } }

        public ValsaRexAppProxy(IIxsalinSocket socket)
            : base(ValsaRexClassID.ValsaRexApp, socket)
        {
            type = new UpdateVal<ServiceType>(ServiceType.Local);
            remoteHost = new UpdateVal<String>(String.Empty);
            autoScan = new UpdateVal<Boolean>(false);

            AddUpdateMethod(ValsaRexAppMessages.ServiceTypeUpdated, type, () => FireHandler(TypeChanged));
            AddUpdateMethod(ValsaRexAppMessages.RemoteIPUpdated, remoteHost, () => FireHandler(RemoteHostChanged));
            AddUpdateMethod(ValsaRexAppMessages.AutoScanChanged, autoScan, () => FireHandler(AutoScanChanged));

            networkScanner = AddClass(new NetworkScannerProxy(socket));
            remoteMonitor = AddClass(new RemoteMonitorProxy(socket));
            wifiSetup = AddClass(new RemoteWifiSetupProxy(socket));
        }

        protected override void DoShutdown()
        {
            networkScanner.Shutdown();
            remoteMonitor.Shutdown();
            wifiSetup.Shutdown();
        }

        public void SetConnection(String host) { SendMessage(ValsaRexAppMessages.SetConnection, host); }

        private void Set<T>(UpdateVal<T> val, T value, Int32 methodID, SimpleHandler changed)
        {
            if (!val.Set(value)) { return; }
            SendMessage(methodID, value);
            FireHandler(changed);
        }
    }
}
