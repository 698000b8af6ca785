/*
 * Integer message identifiers: two class IDs, then groups of 101 and up, 201 and up, and 301. The
 * wifi-setup and shutdown code uses the class-2 IDs listed here.
 */
namespace BraroTro.Core.App {
    public static class MessageID {
        public const int ValsaRexAuthClassID = 1;
        public const int ValsaRexClassID = 2;

        public const int WelcomeID = 101;
        public const int WelcomeIPAddress = 102;
        public const int WelcomeConfirmation = 103;

        public const int SearchWifi = 201;
        public const int AvailableWifiList = 202;
        public const int SetWifiNoPassword = 203;
        public const int SetWifiWithPassword = 204;
        public const int WLAN0Address = 205;
        public const int RefreshWLAN0Address = 206;

        public const int Shutdown = 301;
    }
}
