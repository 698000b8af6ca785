using System.IO;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Builds every target; Cycle, called from the app's timing, applies what the YouTube worker finished.
    /// </summary>
    public class BroadcastManager : IBroadcastManager
    {
        private YouTubeBroadcaster youTube;
        private LocalBroadcaster local;

        public BroadcastManager(string dataDir, string settingsDir, string clientID, string clientSecret)
        {
            var openBroadcaster = new OpenBroadcasterManager(false);
            this.OpenBroadcaster = openBroadcaster;
            this.youTube = new YouTubeBroadcaster(new YouTubeManager(Path.Combine(dataDir, "YouTube"), clientID, clientSecret), openBroadcaster);
            this.VAL = new VALBroadcaster(openBroadcaster);
            this.RTMP = new RTMPBroadcaster(openBroadcaster);
            this.local = new LocalBroadcaster(openBroadcaster, settingsDir);
        }

        public void Cycle()
        {
            this.youTube.Cycle();
        }

        public void Shutdown()
        {
            this.youTube.Shutdown();
            this.OpenBroadcaster.Stop();
            this.local.StopRecording();
            this.local.Shutdown();
        }

        public IYouTubeBroadcaster YouTube { get { return this.youTube; } }
        public IVALBroadcaster VAL { get; private set; }
        public IRTMPBroadcaster RTMP { get; private set; }
        public ILocalBroadcaster Local { get { return this.local; } }
        public IBroadcastConnection OpenBroadcaster { get; private set; }
    }
}
