namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// The broadcasting targets, and the outside broadcasting program they stream through.
    /// </summary>
    public interface IBroadcastManager
    {
        IYouTubeBroadcaster YouTube { get; }
        IVALBroadcaster VAL { get; }
        IRTMPBroadcaster RTMP { get; }
        ILocalBroadcaster Local { get; }
        IBroadcastConnection OpenBroadcaster { get; }
    }
}
