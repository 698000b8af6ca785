/*
 * Read-only host, port and Ethernet/Wifi/Unknown link type of one connection.
 */
namespace ValsaRex.Core
{
    public interface IValsaRexConnectionInfo
    {
        string Host { get; }

        int Port { get; }

        ValsaRexConnectionType ConnectionType { get; }
    }
}
