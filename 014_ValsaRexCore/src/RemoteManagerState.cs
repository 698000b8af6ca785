/*
 * Connection progress of a remote manager; None is the zero default value.
 */
namespace ValsaRex.Core
{
    public enum RemoteManagerState
    {
        None,
        Connecting,
        Connected
    }
}
