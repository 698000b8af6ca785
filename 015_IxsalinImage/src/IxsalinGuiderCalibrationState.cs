namespace Ixsalin.Image
{
    /// <summary>
    /// The states of the auto guider calibration process.
    /// </summary>
    public enum IxsalinGuiderCalibrationState
    {
        Start = 0,
        WaitingForStartImage = 1,
        PulseNorth = 2,
        PulseSouth = 3,
        PulseEast = 4,
        PulseWest = 5,
        WaitForPulse = 6,
        TakeImage = 7,
        WaitForImage = 8,
        Finished = 9,
        Error = 10,
    }
}
