namespace Ixsalin.Image
{
    /// <summary>
    /// Row step states, from idle through filter change, exposure, download and saving, to the
    /// waits.
    /// </summary>
    public enum SequenceRowState
    {
        Idle,
        Starting,
        ChangingFilter,
        Exposing,
        Finished,
        Saving,
        WaitingBeforeStart,
        WaitingBetweenExposure,
        Downloading
    }
}
