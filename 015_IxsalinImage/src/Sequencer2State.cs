namespace Ixsalin.Image
{
    /// <summary>
    /// Sequencer2 steps. The filter, image and script steps each pair an action state with a wait
    /// state, and Finished comes last.
    /// </summary>
    public enum Sequencer2State
    {
        Start,
        DelayAtStart,
        StartRow,
        SetFilter,
        WaitForFilter,
        Dither,
        TakeImage,
        WaitForImage,
        RunScript,
        WaitForScript,
        WaitBetweenRow,
        Finished
    }
}
