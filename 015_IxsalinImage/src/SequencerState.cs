namespace Ixsalin.Image
{
    /// <summary>
    /// Sequencer run state: idle, running, paused or cancelled; Idle is the default.
    /// </summary>
    public enum SequencerState
    {
        Idle,
        Running,
        Paused,
        Cancelled
    }
}
