namespace ValsaRex.Core
{
    public class ValsaRexConstants
    {
        /// <summary>
        /// The network port of the Ixsalin AirServer 
        /// that the Client app communicates with
        /// </summary>
        public const int ValsaRexPort = 1708;
    }
}
