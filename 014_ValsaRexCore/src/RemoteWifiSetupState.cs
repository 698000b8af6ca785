/*
 * Wi-Fi setup progress values; Idle is the zero default, FailedToConnect the last.
 */
namespace ValsaRex.Core
{
    public enum RemoteWifiSetupState
    {
        Idle,
        Searching,
        Connecting,
        Connected,
        FailedToConnect
    }
}
