/*
 * Wraps one sub view model per target around the matching part of the broadcast manager. Commands
 * switch the shown page between a main menu and those targets. Each page change sets the title and
 * recomputes CanGoToMain, and status or mode events from the sub view models recompute it too.
 * CanGoToMain is therefore true only while the current target is not live or streaming. The panel
 * opens and closes through IsOpen, and it closes by itself when the open broadcaster starts
 * running.
 */
using System;
using Ixsalin.Core;
using System.Windows.Threading;
using Ixsalin.WPF;
using System.Windows.Input;
using Ixsalin.Broadcasting;

namespace Infinity.VM
{
    /// <summary>
    /// UpdateStruct, inherited from VMBase, stores a value and reports whether it changed, as
    /// SetPage relies on.
    /// </summary>
    public class BroadcastManagerVM : VMBase
    {
        /// <summary>
        /// This has no public setter, so it changes only through Open, Close and
        /// OnIsRunningChanged.
        /// </summary>
        private bool isOpen;

        private BroadcastManagerPage broadcastPage;
        private String title;

        private IBroadcastManager broadcastManager;
        private YouTubeBroadcastVM youTubeVM;
        private VALVM valVM;
        private RTMPVM rtmpVM;
        private LocalBroadcastVM localVM;

        private SimpleCommand close;
        private SimpleCommand setYouTube;
        private SimpleCommand setVAL;
        private SimpleCommand setRTMP;
        private SimpleCommand setLocal;

        /// <summary>
        /// Starts false because the page starts on Main, where AssertCanGoToMain would also give
        /// false.
        /// </summary>
        private Boolean canGoToMain;
        private SimpleCommand backToMain;

        public BroadcastManagerVM(IBroadcastManager broadcastManager)
            : base(null)
        {
            this.broadcastManager = broadcastManager;

            this.isOpen = false;

            this.broadcastPage = BroadcastManagerPage.Main;
            this.title = "Broadcast";

            this.youTubeVM = new YouTubeBroadcastVM(broadcastManager.YouTube);
            this.valVM = new VALVM(broadcastManager.VAL);
            this.rtmpVM = new RTMPVM(broadcastManager.RTMP);
            this.localVM = new LocalBroadcastVM(broadcastManager.Local);

            this.close = new SimpleCommand(() => { this.Close(); }, true);

            this.setYouTube = new SimpleCommand(() => { this.BroadcastPage = BroadcastManagerPage.YouTube; }, true);
            this.setVAL = new SimpleCommand(() => { this.BroadcastPage = BroadcastManagerPage.VAL; }, true);
            this.setRTMP = new SimpleCommand(() => { this.BroadcastPage = BroadcastManagerPage.RTMP; }, true);
            this.setLocal = new SimpleCommand(() => { this.BroadcastPage = BroadcastManagerPage.Local; }, true);

            this.canGoToMain = false;
            this.backToMain = new SimpleCommand(() => { this.BroadcastPage = BroadcastManagerPage.Main; }, true);

            // All four sub view models feed the same check, which looks only at the current page.
            // An event from a target that is not on screen therefore just recomputes the value for
            // the shown page.
            this.youTubeVM.ModeChanged += this.AssertCanGoToMain;
            this.valVM.StatusUpdated += this.AssertCanGoToMain;
            this.rtmpVM.StatusUpdated += this.AssertCanGoToMain;
            this.localVM.StatusUpdated += this.AssertCanGoToMain;

            // This subscription is removed in DoShutdown, so the broadcast manager does not keep
            // calling into this view model afterwards.
            this.broadcastManager.OpenBroadcaster.IsRunningChanged += this.OnIsRunningChanged;
        }

        protected override void DoShutdown()
        {
            this.broadcastManager.OpenBroadcaster.IsRunningChanged -= this.OnIsRunningChanged;
            this.youTubeVM.Shutdown();
            this.valVM.Shutdown();
            this.rtmpVM.Shutdown();
        }

        public void Open()
        {
            this.SetIsOpen(true);
        }

        public void Close()
        {
            this.SetIsOpen(false);
        }

        private void SetIsOpen(Boolean value)
        {
            this.UpdateStruct<Boolean>(ref this.isOpen, value, "IsOpen");
        }

        private void AssertCanGoToMain()
        {
            // Example: on the YouTube page with Mode Live, the result is false. When the mode
            // changes to anything other than Live or CreateBroadcast, ModeChanged reruns this and
            // the result becomes true.
            switch (this.BroadcastPage)
            {
                case BroadcastManagerPage.Main:
                    {
                        this.CanGoToMain = false;
                        break;
                    }
                case BroadcastManagerPage.YouTube:
                    {
                        this.CanGoToMain = this.youTubeVM.Mode != YouTubeBroadcastMode.Live &&
                            this.youTubeVM.Mode != YouTubeBroadcastMode.CreateBroadcast;
                        break;
                    }
                case BroadcastManagerPage.VAL:
                    {
                        this.CanGoToMain = this.valVM.Status != VALBroadcastStatus.Connected;
                        break;
                    }
                case BroadcastManagerPage.RTMP:
                    {
                        this.CanGoToMain = this.rtmpVM.Status != RTMPBroadcastStatus.Connected;
                        break;
                    }
                case BroadcastManagerPage.Local:
                    {
                        this.CanGoToMain = this.localVM.Status != LocalBroadcastStatus.Recording;
                        break;
                    }
                default:
                    break;
            }


        }


        private void SetPage(BroadcastManagerPage value)
        {
            // If the page is unchanged, UpdateStruct returns false and nothing else runs, so the
            // title and CanGoToMain stay as they were.
            if (!this.UpdateStruct<BroadcastManagerPage>(
                ref this.broadcastPage,
                value,
                "BroadcastPage"))
            {
                return;
            }

            // This is rerun on every real page change because the rule depends on which page is
            // shown; moving to Main always sets it to false.
            this.AssertCanGoToMain();

            switch (this.broadcastPage)
            {
                case BroadcastManagerPage.Main:
                    {
                        this.Title = "Broadcast";
                        break;
                    }
                case BroadcastManagerPage.YouTube:
                    {
                        this.Title = "YouTube";
                        break;
                    }
                case BroadcastManagerPage.VAL:
                    {
                        this.Title = "Video Astronomy Live";
                        break;
                    }
                case BroadcastManagerPage.RTMP:
                    {
                        this.Title = "RTMP";
                        break;
                    }
                case BroadcastManagerPage.Local:
                    {
                        this.Title = "Local";
                        break;
                    }
                default:
                    break;
            }
        }

        private void OnIsRunningChanged(object sender, EventArgs e)
        {
            // Only the change to running acts here; when the open broadcaster stops, the panel
            // stays closed until Open is called again.
            if (this.broadcastManager.OpenBroadcaster.IsRunning)
            {
                this.Close();
            }
        }

        public Boolean IsOpen
        {
            get { return isOpen; }
        }

        public ICommand DoClose { get { return this.close; } }

        public ICommand SetYouTube { get { return this.setYouTube; } }
        public ICommand SetVAL { get { return this.setVAL; } }
        public ICommand SetRTMP { get { return this.setRTMP; } }
        public ICommand SetLocal { get { return this.setLocal; } }

        
        /// <summary>
        /// Whatever is set here is overwritten by AssertCanGoToMain at the next page change or sub
        /// view model event.
        /// </summary>
        public Boolean CanGoToMain 
        {
            get { return this.canGoToMain; }
            set { this.UpdateStruct<Boolean>(ref this.canGoToMain, value, "CanGoToMain"); } 
        }
        public ICommand BackToMain { get { return this.backToMain; } }

        /// <summary>
        /// Assigning this property runs SetPage, so a direct assignment updates the title and
        /// CanGoToMain just as the Set commands do.
        /// </summary>
        public BroadcastManagerPage BroadcastPage
        {
            get { return this.broadcastPage; }
            set { this.SetPage(value); }
        }

        public String Title
        {
            get { return this.title; }
            set { this.UpdateString(ref this.title, value, "Title"); }
        }

        public YouTubeBroadcastVM YouTube { get { return this.youTubeVM; } }
        public VALVM VAL { get { return this.valVM; } }
        public RTMPVM RTMP { get { return this.rtmpVM; } }
        public LocalBroadcastVM Local { get { return this.localVM; } }
    }
}
