namespace Ixsalin.Image
{
    /// <summary>
    /// The states of the auto guide process.
    /// </summary>
    public enum AutoGuiderStateMachineState
    {
        Start = 0,
        TakeImage = 1,
        WaitingForImage = 2,
        PulseNS = 3,
        PulseWE = 4,
        WaitForPulse = 5,
    }
}
