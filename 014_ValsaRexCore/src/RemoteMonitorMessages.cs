/*
 * Codes named after IRemoteMonitor members: 1xx for its two change events, 2xx for its three
 * commands and its Host setter.
 */
namespace ValsaRex.Core
{
    public static class RemoteMonitorMessages
    {
		public const int StateChanged = 101;
        public const int AutoScanStateChanged = 102;

        public const int Start = 201;
        public const int Stop = 202;
        public const int ShutdownRemote = 203;
        public const int SetHost = 204;
    }
}
