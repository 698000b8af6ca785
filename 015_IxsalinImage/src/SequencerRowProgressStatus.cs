namespace Ixsalin.Image
{
    /// <summary>
    /// Row progress status: not running, waiting, running or finished.
    /// </summary>
    public enum SequencerRowProgressStatus
    {
        NotRunning,
        Waiting,
        Running,
        Finished
    }
}
