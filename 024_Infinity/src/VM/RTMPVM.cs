/*
 * Exposes an RTMP broadcaster's URL, stream name and status to the view, with connect and stop
 * commands that call the broadcaster. The broadcaster's StatusUpdated event is subscribed in the
 * constructor and removed in DoShutdown. Each event raises a Status change and is relayed through
 * this class's own StatusUpdated.
 */
using System;
using System.Windows.Input;
using Ixsalin.Broadcasting;
using Ixsalin.Core;
using Ixsalin.WPF;

namespace Infinity.VM {
	public class RTMPVM : VMBase {

		private IRTMPBroadcaster rtmp = null;

		public RTMPVM(IRTMPBroadcaster rtmp) : base(null) {

			this.rtmp = rtmp;

			this.connect = new SimpleCommand(() => {
				this.rtmp.Connect();
			}, true);

			this.stop = new SimpleCommand(() => {
				this.rtmp.Disconnect();
			}, true);

			this.AssertCanConnect();

			this.rtmp.StatusUpdated += this.RtmpStatusUpdated;
		}

		protected override void DoShutdown() {
			this.rtmp.StatusUpdated -= this.RtmpStatusUpdated;
		}

		private void RtmpStatusUpdated(object sender, EventArgs e) {
			this.FireChange("Status");
			this.FireStatusUpdated();
		}

		/// <summary>
		/// Connect is enabled only when both URL and stream name are non-empty; a URL with an empty
		/// stream name leaves it disabled. Both setters re-run this check.
		/// </summary>
		private void AssertCanConnect() {
			this.connect.SetCanExecute(!string.IsNullOrEmpty(this.rtmp.URL) && !string.IsNullOrEmpty(this.rtmp.StreamName));
		}

		public string URL {
			get {
				return this.rtmp.URL;
			}
			set {
				this.rtmp.URL = value;
				this.AssertCanConnect();
			}
		}

		public string StreamName {
			get {
				return this.rtmp.StreamName;
			}
			set {
				this.rtmp.StreamName =  value;
				this.AssertCanConnect();
			}
		}

		public RTMPBroadcastStatus Status { get {
			return this.rtmp.Status;
		}}

		private SimpleCommand connect = null;
		public ICommand Connect {
			get {
				return this.connect;
			}
		}

		private SimpleCommand stop = null;
		public ICommand Stop {
			get {
				return this.stop;
			}
		}

		public event SimpleHandler StatusUpdated;
		private void FireStatusUpdated() {
			Tools.FireHandler(this.StatusUpdated);
		}
	}
}
