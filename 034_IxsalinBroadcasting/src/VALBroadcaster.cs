using System;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Streams to Video Astronomy Live through the outside broadcasting program under StreamName.
    /// </summary>
    public class VALBroadcaster : IVALBroadcaster
    {
        private IBroadcastConnection openBroadcaster;

        public VALBroadcaster(IBroadcastConnection openBroadcaster)
        {
            this.openBroadcaster = openBroadcaster;
        }

        public string StreamName { get; set; }
        public VALBroadcastStatus Status { get; private set; }
        public event EventHandler StatusUpdated;

        public void Connect()
        {
            this.openBroadcaster.StreamName = this.StreamName;
            this.openBroadcaster.Start();
            this.Status = VALBroadcastStatus.Connected;
            this.StatusUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            this.openBroadcaster.Stop();
            this.Status = VALBroadcastStatus.Idle;
            this.StatusUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Streams to any RTMP server: the program is given the server's URL joined with the stream name.
    /// </summary>
    public class RTMPBroadcaster : IRTMPBroadcaster
    {
        private IBroadcastConnection openBroadcaster;

        public RTMPBroadcaster(IBroadcastConnection openBroadcaster)
        {
            this.openBroadcaster = openBroadcaster;
        }

        public string URL { get; set; }
        public string StreamName { get; set; }
        public RTMPBroadcastStatus Status { get; private set; }
        public event EventHandler StatusUpdated;

        public void Connect()
        {
            this.openBroadcaster.StreamName = this.URL.TrimEnd('/') + "/" + this.StreamName;
            this.openBroadcaster.Start();
            this.Status = RTMPBroadcastStatus.Connected;
            this.StatusUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            this.openBroadcaster.Stop();
            this.Status = RTMPBroadcastStatus.Idle;
            this.StatusUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
