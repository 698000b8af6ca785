/*
 * Codes matching IRemoteWifiSetup: 101 to 105 for its five commands in declaration order, 201 for
 * StateChanged.
 */
namespace ValsaRex.Core
{
    public static class RemoteWifiSetupMessages
    {
        public const int Search = 101;
        public const int SetToEthernet = 102;
        public const int SetWifiNoPassword = 103;
        public const int SetWifiWithPassword = 104;
        public const int Resend = 105;

        public const int StateChanged = 201;
    }
}
