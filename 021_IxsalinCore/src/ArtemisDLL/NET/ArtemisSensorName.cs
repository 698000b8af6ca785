namespace ArtemisDLL.NET
{
    /// <summary>
    /// Sensor fitted to the camera, as the SDK reports it.
    /// </summary>
    public enum ArtemisSensorName
    {
        SENSOR_NAME_UNKNOWN = 0,
        KAF8300 = 1,
    }
}
