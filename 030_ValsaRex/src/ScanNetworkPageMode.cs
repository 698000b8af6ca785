  /// <summary>
  /// Scan screen states: scanning, nothing found, Wi-Fi notice, device list.
  /// </summary>
  public enum ScanNetworkPageMode
  {
    Scanning,
    NoConnections,
    WifiOnly,
    MultipleConnections
  }
