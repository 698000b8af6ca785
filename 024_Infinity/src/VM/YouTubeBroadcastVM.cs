/*
 * View model for managing YouTube live broadcasts. It exposes commands that forward to an
 * IYouTubeBroadcaster and mirrors that broadcaster's state as a Mode for the view to switch on.
 * The broadcaster's state, log-in and broadcast-list events drive updates; the constructor
 * subscribes to them and DoShutdown unsubscribes, so DoShutdown must run to drop the broadcaster's
 * references to this object. Broadcaster states map to the Main, LoadingBroadcasts or Live modes.
 * CreateBroadcast mode is entered locally through the Create command and left through CancelCreate
 * or a later broadcaster state change. Connect and Delete act on the selected broadcast.
 */
using System;
using Ixsalin.WPF;
using Ixsalin.Core;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ixsalin.Broadcasting;

namespace Infinity.VM
{
    public class YouTubeBroadcastVM : VMBase
    {
        private IYouTubeBroadcaster youTubeBroadcaster;

        private SimpleCommand logIn;
        private SimpleCommand logOut;

		private SimpleCommand create;
        private SimpleCommand connect;
        private SimpleCommand delete;
		private SimpleCommand okCreate;
		private SimpleCommand cancelCreate;
        private SimpleCommand cancel;
		private SimpleCommand completeBroadcast;
        private SimpleCommand stopBroadcast;

		private string createBroadcastTitle;
		private string createBroadcastDescription;

        private string liveStatus;
        private string liveTitle;
        private string liveDescription;

        private IBroadcast selectedBroadcast;
        private ObservableCollection<IBroadcast> broadcasts;
        private YouTubeBroadcastMode mode;

        public YouTubeBroadcastVM(IYouTubeBroadcaster youTubeBroadcaster)
            : base(null)
        {
            this.youTubeBroadcaster = youTubeBroadcaster;
            this.broadcasts = new ObservableCollection<IBroadcast>();

            this.logIn = new SimpleCommand(() => youTubeBroadcaster.LogIn.LogIn());
            this.logOut = new SimpleCommand(() => youTubeBroadcaster.LogIn.LogOut());
            
            this.selectedBroadcast = null;

			this.mode = YouTubeBroadcastMode.Main;

			this.connect = new SimpleCommand(OnConnect);
			// Disabled until a broadcast is selected; SetSelectedBroadcast keeps the enabled state
			// of Connect and Delete in step with the selection.
			this.connect.SetCanExecute(false);

			this.create = new SimpleCommand(GoToCreateBroadcast);
            this.cancel = new SimpleCommand(() => youTubeBroadcaster.Cancel());

            this.delete = new SimpleCommand(DeleteBroadcast);
            this.delete.SetCanExecute(false);

            this.createBroadcastTitle = string.Empty;
			this.createBroadcastDescription = string.Empty;
            this.okCreate = new SimpleCommand(OnOkCreate);
            // Returns to the main view without contacting the broadcaster.
            this.cancelCreate = new SimpleCommand(() => SetMode(YouTubeBroadcastMode.Main));

            this.completeBroadcast = new SimpleCommand(() => youTubeBroadcaster.Complete());
            this.stopBroadcast = new SimpleCommand(() => youTubeBroadcaster.Stop());

			this.youTubeBroadcaster.LogIn.LogInStateChanged += OnLogInStateChanged;
            this.youTubeBroadcaster.StateChanged += OnYouTubeBroadcasterStateChanged;
            this.youTubeBroadcaster.BroadcastsChanged += OnBroadcastsChanged;

            // Aligns Mode with the state the broadcaster already has, because the handlers only
            // react to later changes.
            AssertYouTubeState();
        }

        protected override void DoShutdown()
        {
			youTubeBroadcaster.LogIn.LogInStateChanged -= OnLogInStateChanged;
            youTubeBroadcaster.StateChanged -= OnYouTubeBroadcasterStateChanged;
            youTubeBroadcaster.BroadcastsChanged -= OnBroadcastsChanged;
        }

        private void OnLogInStateChanged(object sender, EventArgs e)
        {
            FireChange("LogInState");
        }

        private void OnYouTubeBroadcasterStateChanged(object sender, EventArgs e)
        {
            AssertYouTubeState();
        }

        /// <summary>
        /// Translates the broadcaster state into a view mode. Every busy or live state becomes Live
        /// mode, with the state name shown as LiveStatus; for example, Connecting gives LiveStatus
        /// "Connecting". A state with no case here leaves Mode unchanged.
        /// </summary>
        private void AssertYouTubeState()
        {
            switch (youTubeBroadcaster.State)
            {
                case YouTubeBroadcasterStatus.Idle:
                    SetMode(YouTubeBroadcastMode.Main);
                    break;
                case YouTubeBroadcasterStatus.LoadingBroadcasts:
                    SetMode(YouTubeBroadcastMode.LoadingBroadcasts);
                    break;
                case YouTubeBroadcasterStatus.Creating:
                    SetLiveMode("Creating");
                    break;
                case YouTubeBroadcasterStatus.Connecting:
                    SetLiveMode("Connecting");
                    break;
                case YouTubeBroadcasterStatus.Connected:
                    SetLiveMode("Connected");
                    break;
                case YouTubeBroadcasterStatus.Completing:
                    SetLiveMode("Completing");
                    break;
                case YouTubeBroadcasterStatus.Cancelling:
                    SetLiveMode("Cancelling");
                    break;
                case YouTubeBroadcasterStatus.Deleting:
                    SetLiveMode("Deleting");
                    break;
            }
        }

        /// <summary>
        /// Updates the status, title and description before switching mode, so the live view has
        /// current text when ModeChanged fires. IsConnected is raised each time because its value
        /// is computed from the broadcaster state.
        /// </summary>
        private void SetLiveMode(string status)
        {
            this.UpdateString(ref liveStatus, status, "LiveStatus");
            this.UpdateString(ref liveTitle, this.youTubeBroadcaster.BroadcastTitle, "LiveTitle");
            this.UpdateString(ref liveDescription, this.youTubeBroadcaster.BroadcastDescription, "LiveDescription");
            this.FireChange("IsConnected");
            this.SetMode(YouTubeBroadcastMode.Live);
        }

        /// <summary>
        /// Rebuilds the list in place, so bindings to Broadcasts keep the same collection. The
        /// selection is then cleared, which also disables Connect and Delete until the user picks
        /// again.
        /// </summary>
        private void OnBroadcastsChanged(object sender, EventArgs e)
        {
            this.broadcasts.Clear();

            foreach (IBroadcast broadcast in this.youTubeBroadcaster.Broadcasts)
            {
                this.broadcasts.Add(broadcast);
            }

            this.FireChange("Broadcasts");

            this.SetSelectedBroadcast(null);
        }

        private void SetSelectedBroadcast(IBroadcast value)
        {
            this.selectedBroadcast = value;
            this.FireChange("SelectedBroadcast");
            connect.SetCanExecute(selectedBroadcast != null);
            delete.SetCanExecute(selectedBroadcast != null);
        }

        private void OnConnect()
        {
            this.youTubeBroadcaster.Connect(this.selectedBroadcast);
        }

        /// <summary>
        /// ModeChanged is raised only when UpdateStruct returns true.
        /// </summary>
        private void SetMode(YouTubeBroadcastMode value)
        {
			if (UpdateStruct(ref mode, value, "Mode"))
			{
				FireModeChanged();
			}
        }

        private void GoToCreateBroadcast()
        {
			// Each visit to the create page starts again from the default title "Infinity
			// Broadcast" and an empty description.
			this.UpdateString(ref createBroadcastTitle, "Infinity Broadcast", "CreateBroadcastTitle");
			this.UpdateString(ref createBroadcastDescription, string.Empty, "CreateBroadcastDescription");
            this.SetMode(YouTubeBroadcastMode.CreateBroadcast);
        }

        private void OnOkCreate()
        {
			// Does not change Mode itself; the view leaves the create page only when a broadcaster
			// state change reaches AssertYouTubeState.
			this.youTubeBroadcaster.Create(this.createBroadcastTitle, this.createBroadcastDescription);
        }

        private void DeleteBroadcast()
        {
            // Passes the selection straight to the broadcaster; the command is disabled while the
            // selection is null.
            this.youTubeBroadcaster.Delete(selectedBroadcast);
        }

		public event SimpleHandler ModeChanged;
		private void FireModeChanged() { Tools.FireHandler(ModeChanged); }

        #region Properties

        public ICommand LogIn { get { return this.logIn; } }
        public ICommand LogOut { get { return this.logOut; } }
        public YouTubeLogInState LogInState { get { return this.youTubeBroadcaster.LogIn.LogInState; } }

        public ICommand Create { get { return this.create; } }
        public ICommand OkCreate { get { return this.okCreate; } }
        public ICommand CancelCreate { get { return this.cancelCreate; } }
        public ICommand Cancel { get { return this.cancel; } }

		public SimpleCommand CompleteBroadcast { get { return this.completeBroadcast; } }
        public SimpleCommand StopBroadcast { get { return this.stopBroadcast; } }

		/// <summary>
		/// These are plain setters with no change notification; their values reach the broadcaster
		/// only when OkCreate runs.
		/// </summary>
		public string CreateBroadcastTitle { get { return createBroadcastTitle; } set { createBroadcastTitle = value; } }
		public string CreateBroadcastDescription { get { return createBroadcastDescription; } set { createBroadcastDescription = value; } }

		public string LiveStatus { get { return liveStatus; } }
        public string LiveTitle { get { return liveTitle; } }
        public string LiveDescription { get { return liveDescription; } }

        /// <summary>
        /// Computed from the broadcaster on each read, which is why SetLiveMode raises IsConnected
        /// explicitly.
        /// </summary>
        public bool IsConnected { get { return youTubeBroadcaster.State == YouTubeBroadcasterStatus.Connected; } }
        public ICommand Connect { get { return connect; } }
        public ICommand Delete { get { return delete; } }

        public IBroadcast SelectedBroadcast 
        { 
            get { return this.selectedBroadcast; }
            // Routed through SetSelectedBroadcast, so setting a selection from a binding also
            // updates the Connect and Delete commands.
            set { SetSelectedBroadcast(value); }
        }

        public ObservableCollection<IBroadcast> Broadcasts { get { return this.broadcasts; } }
        public YouTubeBroadcastMode Mode { get { return mode; } }

        #endregion
    }
}
