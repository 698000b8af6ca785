/*
 * Mutable host, port and link-type record behind IValsaRexConnectionInfo; the parameterless
 * constructor yields an empty host and port 0.
 */
namespace ValsaRex.Core
{
    public class ValsaRexConnectionInfo : IValsaRexConnectionInfo
    {
        public ValsaRexConnectionInfo()
        {
            Host = string.Empty;
            Port = 0;
            // Set explicitly because Unknown is not the enum's zero value; if this line were left
            // out, the type would be Ethernet.
            ConnectionType = ValsaRexConnectionType.Unknown;

        }

        public ValsaRexConnectionInfo(string host, int port, ValsaRexConnectionType connectionType)
        {
            Host = host;
            Port = port;
            ConnectionType = connectionType;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public ValsaRexConnectionType ConnectionType { get; set; }
    }
}
