namespace ValsaRex.Core
{
    /// <summary>
    /// Scan and StopScan are 1xx actions here, while StateChanged 201 is a notification, the
    /// reverse of ValsaRexAppMessages.
    /// </summary>
    public static class NetworkScannerMessages
    {
        public const int Scan = 101;
        public const int StopScan = 102;
        public const int StateChanged = 201;
    }
}
