using System;

namespace ValsaRex.Core
{
    /// <summary>
    /// Message codes for the app object. 1xx codes are notifications and 2xx codes are actions, the
    /// same split used by the other message classes.
    /// </summary>
    public static class ValsaRexAppMessages
    {
        // Notification messages to GUI and other listeners
        public const int ServiceTypeUpdated = 101;
		public const int RemoteIPUpdated = 102;
        public const int AutoScanChanged = 103;

        // Action messages, these are sent to the IValsaRexApp from clients
        public const int SetServiceType  = 201;
        public const int SetRemoteIP  = 202;
        public const int SetConnection  = 203;
        public const int SetAutoScan = 204;
    }
}
