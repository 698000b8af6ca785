/*
 * Application contract with three settings (service type, remote host and auto-scan flag), each
 * readable and writable and each paired with its own change event, plus access to the network
 * scanner, remote monitor and Wi-Fi setup objects.
 */
using Ixsalin.Core;
using System;

namespace ValsaRex.Core
{
    public interface IValsaRexApp
    {
        ServiceType Type { get; set; }
        event SimpleHandler TypeChanged;

        string RemoteHost { get; set; }
        event SimpleHandler RemoteHostChanged;

        bool AutoScan { get; set; }
        event SimpleHandler AutoScanChanged;

        /// <summary>
        /// Takes a host only; the port is always ValsaRexConstants.ValsaRexPort.
        /// </summary>
        void SetConnection(string host);
        
        INetworkScanner NetworkScanner { get; }

        IRemoteMonitor RemoteMonitor { get; }

        IRemoteWifiSetup WifiSetup { get;  } 
    }
}
