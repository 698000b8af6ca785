/*
 * Distinct integer IDs 10 to 17, one per class name; the connection-scoped remote manager and
 * Wi-Fi setup get IDs separate from the plain RemoteManager.
 */
namespace ValsaRex.Core
{
    public static class ValsaRexClassID
    {
        public const int ValsaRexApp = 10;

        public const int RemoteManager = 11;

        public const int RemoteMonitor = 12;

        public const int NetworkScanner = 13;

        public const int NetworkScannerProgressInfo = 14;

        public const int ValsaRexConnection = 15;

        public const int ValsaRexConnectionRemoteManager = 16;

        public const int ValsaRexConnectionRemoteWifiSetup = 17;
    }
}
