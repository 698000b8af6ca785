namespace ValsaRex.Core
{
    public enum ValsaRexConnectionType
    {
        Ethernet,
        Wifi,
        /// <summary>
        /// Unknown comes last, so it is not the zero default; code that uses
        /// default(ValsaRexConnectionType) gets Ethernet.
        /// </summary>
        Unknown
    }
}
