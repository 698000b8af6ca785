/*
 * Remote availability values; NotSet, the zero default, comes before NotAvailable.
 */
namespace ValsaRex.Core
{
    public enum RemoteMonitorState
    {
        NotSet,
        NotAvailable,
        Available,
        ShuttingDown
    }
}
