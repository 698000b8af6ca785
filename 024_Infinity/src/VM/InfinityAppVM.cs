/*
 * Backs the main Infinity window. InfinityAppVM reads camera, settings, broadcast, live-chat and
 * FWHM state from an IInfinityApp and exposes it as bindable properties, commands and button-style
 * names, with child VMs for camera control, histogram, status, the expander, performance and
 * errors. The constructor registers app observables and C# events against the property names they
 * affect, and DoShutdown unhooks the C# events again. A main page mode change drives, in a fixed
 * order, the demo-camera swap, the settings mode, an exposure restart and a rebuild of the camera
 * menu. VALVM is a small view model over a VAL broadcaster that enables its connect command only
 * when a stream name is set and relays status changes.
 */
using System;
using System.Windows.Input;
using Ixsalin.Broadcasting;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.View;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;
using Infinity.Model;
using Ixsalin.Core.Graph;
using System.Windows;
using Ixsalin.Core.Drawing;

namespace Infinity.VM
{
    public class InfinityAppVM : VMBase
    {
        /// <summary>
        /// Style resource names handed to the view as plain strings. CameraButtonStyle,
        /// BroadcastButtonStyle and NmrLiveChatMessagesUnseen choose among them, and the chat
        /// button also uses a literal "PlayButtonStyle".
        /// </summary>
        private const string StandardButtonStyle = "StandardButtonStyle";
        private const string GreenButtonStyle    = "GreenButtonStyle";
        private const string OrangeButtonStyle   = "OrangeButtonStyle";
        private const string RedButtonStyle      = "RedButtonStyle";
         

        private IInfinityApp infinityApp;
        private IFullScreenControl fullScreenControl;
        private ILiveChat liveChat;
        private IInfinitySettings settings;
        private ICameraSettings cameraSettings;
        private IFWHMSettings fwhmSettings;

        private CameraControlVM cameraControlVM;
        private ImageHistogramViewerControlVM imageHistogramControlVM;
        private CameraStatusIndicatorVM statusIndicatorVM;
        private MainExpanderVM mainExpanderVM;
        private PerformanceVM performanceVM;
        private ErrorDialogVM errorDialogVM;

        private SimpleCommand openBroadcastManager;
        private BroadcastManagerVM broadcastManagerVM;
        private MainPageModeControlVM mainPageModeControlVM;

        private IDrawingFeatureParams starFeature;

        private OptionsListVM cameraOptionsList;

        private SimpleCommand broadcast;
        private string broadcastButtonStyle;
        private SimpleCommand closeApplication;
        private SimpleCommand minimiseApplication;
        private SimpleCommand showChat;
        private SimpleCommand showSettings;
        private MainPageSettingsViewMode settingsViewMode;
        /// <summary>
        /// Number of live-chat messages counted as seen. NmrLiveChatMessagesUnseen reports the
        /// current message count minus this value, and the value is raised to the current count
        /// whenever the chat view is shown or receives messages while shown.
        /// </summary>
        private int nmrLiveChatMessagesViewed;
        private string chatButtonStyle;

        private PopOutControl imagePopOut;
        private string goodBadStarInfo;

        private string title;

        /// <summary>
        /// Construction order matters: AssertCameras reads mainPageModeControlVM,
        /// cameraOptionsList, cameraSettings and settings, so those fields are assigned before its
        /// first call. Every C# event hooked here with += has a matching -= in DoShutdown, and any
        /// new subscription needs one there too.
        /// </summary>
        public InfinityAppVM(
            ITimingHelper timing,
            IInfinityApp infinityApp,
            IFullScreenControl fullScreenControl)
            : base(null)
        {
            this.infinityApp = infinityApp;
            this.fullScreenControl = fullScreenControl;

            this.title = Tools.GetApplicationVersionDescription("Infinity");

            // fireNow is false here because AssertCameraButton is called explicitly once the
            // camera settings have been read further down.
            this.AddListen(this.infinityApp.ActiveCamera.Connection.IsConnected, AssertCameraButton, fireNow: false);

            this.AddFireChange(this.infinityApp.ActiveCamera.Connection.IsConnected, "IsConnected");
            this.AddFireChange(this.infinityApp.FWHMMonitor, "FWHMNumber");

            this.settings = this.infinityApp.Settings.Settings;
            this.cameraSettings = this.settings.CameraSettings;
            this.fwhmSettings = this.settings.FullWidthHalfMaxSettings;

            this.AddFireChange(this.infinityApp.Settings.Mode, "IsNormalSettingsMode");
            this.AddFireChange(this.infinityApp.Settings.Settings.AdvancedSettings.FineHistControl, () => this.ShowFineHistControl);

            this.cameraControlVM = this.AddChild(
                new CameraControlVM(
                    timing,
                    this.infinityApp.ActiveCamera,
                    infinityApp.ReplayControl,
                    infinityApp.RecordControl));
            this.statusIndicatorVM = this.AddChild(
                new CameraStatusIndicatorVM(this.infinityApp.ActiveCamera));

            this.mainExpanderVM = this.AddChild(new MainExpanderVM(this.infinityApp));
            this.performanceVM = this.AddChild(new PerformanceVM(Performance.App, this.settings.HiddenSettings));

            this.mainPageModeControlVM = new MainPageModeControlVM(infinityApp.ReplayControl);

            // With fireNow false the mode handler does not run during construction, so no
            // demo-camera swap or exposure restart happens until the mode actually changes.
            this.AddListen(this.mainPageModeControlVM.Mode, OnMainPageModeControlModeChanged, fireNow: false);

            this.imageHistogramControlVM = this.AddChild(
                new ImageHistogramViewerControlVM(this.infinityApp.ImageHistogram.ImageHistogramControl));

            this.ImageHistogram = this.infinityApp.ImageHistogram;

            this.starFeature = DrawingFeatureParams.CreateStrokeOnly(IxsalinColour.Red);

            this.cameraOptionsList = new OptionsListVM();

            // A change to the configured camera list rebuilds the menu entries through
            // AssertCameras. A change of the selected camera also runs AssertCameraButton via
            // OnSelectedCameraChanged.
            this.cameraSettings.Cameras.ItemsChanged += AssertCameras;

            this.cameraSettings.Cameras.Selected.Updated += OnSelectedCameraChanged;

            this.broadcastManagerVM = new BroadcastManagerVM(
                this.infinityApp.BroadcastManager);

            this.AssertCameraButton();
            this.AssertCameras();

            // Broadcast and OpenBroadcastManager both end in broadcastManagerVM.Open. The button
            // style starts as the standard one and only changes once a broadcaster raises one of
            // the events hooked just below.
            this.broadcast = new SimpleCommand(this.OnBroadcast);
            this.broadcastButtonStyle = StandardButtonStyle;

            // YouTube reports through StateChanged, while VAL and RTMP use StatusUpdated. All
            // three feed the same handler, which recomputes the style from every broadcaster's
            // current state rather than from the sender.
            this.infinityApp.BroadcastManager.YouTube.StateChanged += OnBroadcastStatusUpdated;
            this.infinityApp.BroadcastManager.VAL.StatusUpdated += OnBroadcastStatusUpdated;
            this.infinityApp.BroadcastManager.RTMP.StatusUpdated += OnBroadcastStatusUpdated;

            this.openBroadcastManager = new SimpleCommand(() => this.broadcastManagerVM.Open());

            this.errorDialogVM = this.AddChild(new ErrorDialogVM(this.infinityApp));

            var camera    = this.infinityApp.ActiveCamera;
            // CameraName and CameraButtonStyle are computed on read, so every input they use
            // (connection, name, colour type, the ShowColourType setting and status) is registered
            // here against those property names.
            this.AddFireChange(camera.Connection.IsConnected, () => this.CameraButtonStyle, () => CameraName);
            this.AddFireChange(camera.Name, () => this.CameraName);
            this.AddFireChange(camera.ColourType, () => this.CameraName);

            this.AddFireChange(this.settings.AdvancedSettings.ShowColourType, () => this.CameraName);
            this.AddFireChange(camera.Status, () => this.CameraButtonStyle);
            // Toggling ShowColourType also changes the label of every camera menu entry, so the
            // menu is rebuilt as well as CameraName being re-announced.
            this.AddListen(this.settings.AdvancedSettings.ShowColourType, AssertCameras, fireNow: false);

            // The fullscreen FWHM mode decides ShowFWHM, FWHMOpacity, FWHMGraph and
            // ShowFWHMNumberOnly together, so one change re-announces all four.
            this.AddFireChange(
                this.settings.FullWidthHalfMaxSettings.FullScreen,
                Tools.GetPropertyName(() => this.ShowFWHM),
                Tools.GetPropertyName(() => this.FWHMOpacity),
                Tools.GetPropertyName(() => this.FWHMGraph),
                Tools.GetPropertyName(() => this.ShowFWHMNumberOnly));

            this.AddFireChange(
                this.settings.AdvancedSettings.ShowCrossHairs,
                Tools.GetPropertyName(() => this.ShowCrossHairs));

            // ShowUpdating is the AND of this source and the ShowUpdating setting, so each of them
            // is registered separately.
            this.AddFireChange(
                this.infinityApp.ImageStacker.IsProcessing,
                Tools.GetPropertyName(() => this.ShowUpdating));
            this.AddFireChange(
                this.settings.AdvancedSettings.ShowUpdating,
                Tools.GetPropertyName(() => this.ShowUpdating));

            this.AddFireChange(
                this.settings.HiddenSettings.ShowPixelValue,
                Tools.GetPropertyName(() => this.ShowPixelValue));

            this.AddFireChange(
                this.settings.HiddenSettings.ShowGoodBadStarInfo,
                Tools.GetPropertyName(() => this.ShowGoodBadStarInfo));

            this.imagePopOut = new PopOutControl(this.OnImagePopOut);
            // The screen count is read once here and is not re-read elsewhere in this class.
            this.imagePopOut.CanPopOut = ScreenCount.NmrScreen() > 1;

            this.goodBadStarInfo = String.Empty;

            this.closeApplication = new SimpleCommand(this.OnCloseApplication);
            this.minimiseApplication = new SimpleCommand(this.OnMinimiseApplication);
            this.settingsViewMode = MainPageSettingsViewMode.Settings;
            // The view starts in Settings mode. ShowChat and ShowSettings both go through
            // SetSettingsViewMode, so the unseen-message bookkeeping runs on every switch.
            this.showChat = new SimpleCommand(() => this.SetSettingsViewMode(MainPageSettingsViewMode.Chat));
            this.showSettings = new SimpleCommand(() => this.SetSettingsViewMode(MainPageSettingsViewMode.Settings));
            // Starts in the same style that NmrLiveChatMessagesUnseen chooses when nothing is
            // unseen.
            this.chatButtonStyle = "PlayButtonStyle";

            this.ImageSaver = new Ixsalin.View.InfinityImageSaverVM(App.InfinityApplication.ImageSaver);

            // Binding to SaveImage runs the saver VM's Open.
            this.SaveImage = this.ImageSaver.Open;

            // The live chat belongs to the YouTube broadcaster. It is captured once here, so both
            // handlers and HasLiveChat keep referring to this instance.
            this.liveChat = infinityApp.BroadcastManager.YouTube.LiveChat;
            this.liveChat.IsRunningChanged += OnLiveChatIsRunningChanged;
            this.liveChat.MessagesUpdated += OnLiveChatMessagesUpdated;

            this.fullScreenControl.IsFullScreenUpdated += OnFullScreenControlIsFullScreenUpdated;
        }

        /// <summary>
        /// Unhooks each event the constructor hooked with +=, so the app model's events no longer
        /// reference this VM's handlers.
        /// </summary>
        protected override void DoShutdown()
        {
            this.infinityApp.BroadcastManager.YouTube.StateChanged -= OnBroadcastStatusUpdated;
            this.infinityApp.BroadcastManager.VAL.StatusUpdated -= OnBroadcastStatusUpdated;
            this.infinityApp.BroadcastManager.RTMP.StatusUpdated -= OnBroadcastStatusUpdated;
            this.liveChat.IsRunningChanged -= OnLiveChatIsRunningChanged;
            this.liveChat.MessagesUpdated -= OnLiveChatMessagesUpdated;
            this.fullScreenControl.IsFullScreenUpdated -= OnFullScreenControlIsFullScreenUpdated;
            this.cameraSettings.Cameras.ItemsChanged -= AssertCameras;
            this.cameraSettings.Cameras.Selected.Updated -= OnSelectedCameraChanged;
        }

        /// <summary>
        /// The full-screen flag is read on demand from fullScreenControl, so this handler only
        /// re-announces ImageIsFullScreen.
        /// </summary>
        private void OnFullScreenControlIsFullScreenUpdated(object sender, EventArgs e)
        {
            this.FireChange("ImageIsFullScreen");
        }

        /// <summary>
        /// Runs on each main page mode change, in this order: leave the demo camera unless entering
        /// Replay, set the settings mode and FWHM visibility, swap in the demo camera when entering
        /// Replay, then push the mode to the settings expander and camera control and rebuild the
        /// camera menu. Example, Replay to Finder: RevertFromDemoCam runs, Settings.Mode becomes
        /// Finder, FWHM is shown, exposure restarts, and AssertCameras refills the menu that was
        /// empty in Replay.
        /// </summary>
        private void OnMainPageModeControlModeChanged()
        {
            // Exposure and binning follow the active camera, so the settings mode changes while the real camera is active;
            // the demo cam takes them from its files.
            if(this.mainPageModeControlVM.Mode.Value != MainPageMode.Replay)
            {
                this.infinityApp.RevertFromDemoCam();
            }

            switch(this.mainPageModeControlVM.Mode.Value)                             
            {                                                                         
                case MainPageMode.Finder:

                    this.infinityApp.Settings.Mode.Value = SettingsMode.Finder;
                    mainExpanderVM.FullWidthHalfMax.ShowHalfWidthFullMax = true;
                    this.infinityApp.ActiveCamera.RestartExposure();
                    break;

                case MainPageMode.Video:

                    this.infinityApp.Settings.Mode.Value = SettingsMode.Video;
                    mainExpanderVM.FullWidthHalfMax.ShowHalfWidthFullMax = true;
                    this.infinityApp.ActiveCamera.RestartExposure();
                    break;

                // Replay switches recording off and does not restart exposure. The demo camera is
                // swapped in only after the switch, so the settings mode is already Replay when it
                // becomes active.
                case MainPageMode.Replay:

                    this.infinityApp.Settings.Mode.Value = SettingsMode.Replay;
                    this.infinityApp.RecordControl.IsRecording.Value = false;
                    mainExpanderVM.FullWidthHalfMax.ShowHalfWidthFullMax = true;
                    break;

                // Any other mode leaves the settings mode unchanged and hides the FWHM display.
                default:
                    mainExpanderVM.FullWidthHalfMax.ShowHalfWidthFullMax = false;
                    break;
            } //end switch
            
            if(this.mainPageModeControlVM.Mode.Value == MainPageMode.Replay)
            {
                this.infinityApp.SetToDemoCam();
            }

            this.mainExpanderVM.Settings.SetMode(mainPageModeControlVM.Mode.Value);
            this.cameraControlVM.SetMode(mainPageModeControlVM.Mode.Value);
            // Runs last, so in Replay the menu ends up empty and in the other modes it lists every
            // configured camera.
            this.AssertCameras();
        }

        /// <summary>
        /// Re-runs both asserts so the diagnostics and the camera menu reflect the new selection.
        /// </summary>
        private void OnSelectedCameraChanged()
        {
            this.AssertCameraButton();
            this.AssertCameras();
        }
              
        /// <summary>
        /// Walks the chain of app, active camera, connection flag and camera settings, writing a
        /// debug message at each step. It sets no field and fires no change, so the camera button's
        /// look comes from CameraButtonStyle, not from here.
        /// </summary>
        private void AssertCameraButton()
        {
            DebugReporter.WriteMessage("AssertCameraButton");

            if (this.infinityApp == null)
            {
                DebugReporter.WriteMessage("InfinityApp == Null");
            }
            else if (this.infinityApp.ActiveCamera == null)
            {
                DebugReporter.WriteMessage("CameraControl == Null");
            }
            else if (this.infinityApp.ActiveCamera.Connection.IsConnected == null)
            {
                DebugReporter.WriteMessage("CameraControl == Null");
            }

            if (this.cameraSettings == null)
            {
                DebugReporter.WriteMessage("InfinityApp == Null");
            }
            else if (this.cameraSettings.Cameras == null)
            {
                DebugReporter.WriteMessage("CameraControl == Null");
            }

            DebugReporter.WriteMessage("AssertCameraButton-Finished");
        }

        /// <summary>
        /// Rebuilds the camera menu from scratch: one entry per configured camera, labelled through
        /// GetCameraName and bound to a command that passes that camera to SetCamera. In Replay
        /// mode no entries are added. FireItemsUpdated runs in both cases, so the view is told
        /// about a cleared menu too.
        /// </summary>
        private void AssertCameras()
        {
            this.cameraOptionsList.ClearItems(false);

            if (this.mainPageModeControlVM.Mode.Value != MainPageMode.Replay)
            {
                foreach (var details in this.cameraSettings.Cameras.Items)
                {
                    this.cameraOptionsList.AddItem(
                        GetCameraName(details.Item),
                        new SimpleCommand<ICameraDetails2>(SetCamera, details.Item),
                        false);
                }
            }

            this.CameraOptionList.FireItemsUpdated();
        }

        /// <summary>
        /// Selecting a menu entry hands that entry's camera details to cameraSettings.SetCamera.
        /// </summary>
        private void SetCamera(ICameraDetails2 camera)
        {
            this.cameraSettings.SetCamera(
                camera);
        }               

        /// <summary>
        /// Each invocation creates and shows a new pop-out window over the same app model.
        /// </summary>
        private void OnImagePopOut()
        {
            var popOut = new ImageContainerPopOut(this.infinityApp);
            popOut.Show();
        }

        private void OnCloseApplication()
        {
            Application.Current.Shutdown();
        }

        private void OnMinimiseApplication()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// UpdateStruct stores the new view mode under the SettingsViewMode name. IsInChatMode is
        /// derived from it, so it is fired separately. Entering Chat marks every message present as
        /// seen: with 7 messages and 4 viewed, the badge reads "3" before the switch and is empty
        /// after it.
        /// </summary>
        private void SetSettingsViewMode(MainPageSettingsViewMode viewMode)
        {
            this.UpdateStruct(ref this.settingsViewMode, viewMode, "SettingsViewMode");
            this.FireChange("IsInChatMode");

            if (this.settingsViewMode == MainPageSettingsViewMode.Chat)
            {
                this.nmrLiveChatMessagesViewed = this.liveChat.Messages.Count;
                this.FireChange("NmrLiveChatMessagesUnseen");
            }
        }

        /// <summary>
        /// Whenever the chat starts or stops, the panel falls back to Settings mode and HasLiveChat
        /// is re-announced.
        /// </summary>
        private void OnLiveChatIsRunningChanged(object sender, EventArgs e)
        {
            this.SetSettingsViewMode(MainPageSettingsViewMode.Settings);
            this.FireChange("HasLiveChat");
        }

        /// <summary>
        /// While the chat view is open, new messages count as seen at once, so the badge stays
        /// empty. Otherwise the viewed count is kept and the badge grows.
        /// </summary>
        private void OnLiveChatMessagesUpdated(object sender, EventArgs e)
        {
            if (this.settingsViewMode == MainPageSettingsViewMode.Chat)
            {
                this.nmrLiveChatMessagesViewed = this.liveChat.Messages.Count;
            }

            this.FireChange("NmrLiveChatMessagesUnseen");
        }

        public bool IsConnected
        {
            get
            {
                return this.infinityApp.ActiveCamera.Connection.IsConnected.Value;
            }
        }

        public IImageFilter ImageFilter
        {
            get { return this.infinityApp.ImageFilter; }
        }

        public IImageControlSettings ImageControlSettings
        {
            get { return this.infinityApp.Settings.Settings.ImageControlSettings; }
        }


        public bool ShowPixelValue
        {
            get { return this.settings.HiddenSettings.ShowPixelValue.Value; }
        }

        /// <summary>
        /// True for any crosshair mode other than None.
        /// </summary>
        public bool ShowCrossHairs
        {
            get { return this.settings.AdvancedSettings.ShowCrossHairs.Value != Ixsalin.Image.CrosshairMode.None; }
        }

        /// <summary>
        /// Returns the plain name unless ShowColourType is on and the active camera is connected;
        /// in that case it appends the colour type after a space. The connection test always uses
        /// the active camera, even when labelling other menu entries, so every entry shows its
        /// colour type only while the active camera is connected.
        /// </summary>
        private string GetCameraName(ICameraDetails2 details)
        {
            if (this.settings.AdvancedSettings.ShowColourType.Value == false)
            {
                return details.Name.Value;
            }

            if (this.infinityApp.ActiveCamera.Connection.IsConnected.Value == false)
            {
                return details.Name.Value;
            }

            return String.Format("{0} {1}", details.Name.Value, details.ColourType.Value);
        }

        /// <summary>
        /// The active camera is passed as its own details object, so its type must convert to
        /// ICameraDetails2.
        /// </summary>
        public string CameraName
        {
            get { return GetCameraName(this.infinityApp.ActiveCamera); }
        }

        /// <summary>
        /// TakingImage is tested first, so an exposing camera shows orange. Otherwise the button is
        /// red when disconnected and green when connected.
        /// </summary>
        public string CameraButtonStyle
        {
            get
            {
                if (this.infinityApp.ActiveCamera.Status.Value == CameraStatus.TakingImage)
                {
                    return OrangeButtonStyle;
                }

                if (this.infinityApp.ActiveCamera.Connection.IsConnected.Value == false)
                {
                    return RedButtonStyle;
                }

                return GreenButtonStyle;
            }
        }

        public ICommand Broadcast
        {
            get { return this.broadcast; }
        }

        public string BroadcastButtonStyle
        {
            get { return this.broadcastButtonStyle; }
        }

        private void OnBroadcast()
        {
            this.broadcastManagerVM.Open();
        }

        private void OnBroadcastStatusUpdated(object sender, EventArgs e)
        {
            this.AssertBroadcastStyle();
        }

        /// <summary>
        /// Picks the broadcast button style by precedence: YouTube connected gives orange, YouTube
        /// connecting gives green, a connected VAL or RTMP stream then gives green, and anything
        /// else gives the standard style. Example: with YouTube connecting and RTMP connected, the
        /// method returns green at the second check and never reads RTMP.
        /// </summary>
        private void AssertBroadcastStyle()
        {
            var youTubeStatus = this.infinityApp.BroadcastManager.YouTube.State;

            if (youTubeStatus == YouTubeBroadcasterStatus.Connected)
            {
                this.UpdateString(ref this.broadcastButtonStyle, OrangeButtonStyle, "BroadcastButtonStyle");
                return;
            }

            if (youTubeStatus == YouTubeBroadcasterStatus.Connecting)
            {
                this.UpdateString(ref this.broadcastButtonStyle, GreenButtonStyle, "BroadcastButtonStyle");
                return;
            }

            //either valstatus or rtmpstatus bring it on
            if (this.infinityApp.BroadcastManager.VAL.Status == VALBroadcastStatus.Connected)
            {
                this.UpdateString(ref this.broadcastButtonStyle, GreenButtonStyle, "BroadcastButtonStyle");
                return;
            }

            if (this.infinityApp.BroadcastManager.RTMP.Status == RTMPBroadcastStatus.Connected)
            {
                this.UpdateString(ref this.broadcastButtonStyle, GreenButtonStyle, "BroadcastButtonStyle");
                return;
            }


            this.UpdateString(ref this.broadcastButtonStyle, StandardButtonStyle, "BroadcastButtonStyle");
        }

        public ICommand SaveImage { get; private set; }

        public bool ImageIsFullScreen
        {
            get 
            { 
                return this.fullScreenControl.IsFullScreen; 
            }
        }

        public bool ShowUpdating
        {
            get
            {
                return this.infinityApp.ImageStacker.IsProcessing.Value &&
                    this.infinityApp.Settings.Settings.AdvancedSettings.ShowUpdating.Value;
            }
        }

        public CameraControlVM CameraControl { get { return this.cameraControlVM; } }
        public IImageHistogram ImageHistogram
        {
            get;
            private set;
        }
        public ImageHistogramViewerControlVM ImageHistogramControl { get { return this.imageHistogramControlVM; } }

        public CameraStatusIndicatorVM StatusIndicator { get { return this.statusIndicatorVM; } }
        
        public MainExpanderVM MainExpander { get { return this.mainExpanderVM; } }

        public PerformanceVM PerformanceStats { get { return this.performanceVM; } }

        public MainPageModeControlVM MainPageModeControl { get { return this.mainPageModeControlVM; } }

        public OptionsListVM CameraOptionList { get { return this.cameraOptionsList; } }

        public BroadcastManagerVM BroadcastManager
        {
            get { return this.broadcastManagerVM; }
        }

        public ErrorDialogVM ErrorDialog
        {
            get { return this.errorDialogVM; }
        }

        public Ixsalin.View.InfinityImageSaverVM ImageSaver
        {
            get;
            private set;
        }

        public ICommand OpenBroadcastManager
        {
            get { return this.openBroadcastManager; }
        }

        /// <summary>
        /// Visible only when ShowImageQuality is on and the fullscreen mode is Hybrid or GraphOnly.
        /// Any other mode, including NumberOnly, returns false.
        /// </summary>
        public bool ShowFWHM
        {
            get
            {
                if (this.settings.AdvancedSettings.ShowImageQuality.Value == false)
                {
                    return false;
                }

                var fullScreenMode = this.fwhmSettings.FullScreen.Value;

                switch (fullScreenMode)
                {
                    case FWHMFullScreenMode.Hybrid:
                    case FWHMFullScreenMode.GraphOnly:
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Complements ShowFWHM: true only for NumberOnly with ShowImageQuality on, so this and
        /// ShowFWHM are never both true.
        /// </summary>
        public bool ShowFWHMNumberOnly
        {
            get
            {
                if (this.settings.AdvancedSettings.ShowImageQuality.Value == false)
                {
                    return false;
                }

                var fullScreenMode = this.fwhmSettings.FullScreen.Value;

                return (fullScreenMode == FWHMFullScreenMode.NumberOnly);
            }
        }

        /// <summary>
        /// Formats the monitor's value with one decimal place, so 2.36 becomes "2.4". Without a
        /// value it reads "0.0" rather than blank.
        /// </summary>
        public string FWHMNumber
        {
            get
            {
                var fwhmmonitor = this.infinityApp.FWHMMonitor;

                if (fwhmmonitor.HasFWHM)
                {
                    return String.Format("{0:f1}", fwhmmonitor.FWHM);
                }

                return "0.0";
            }
        }

        /// <summary>
        /// Hybrid gives half opacity, GraphOnly gives full opacity and every other mode gives 0.
        /// Unlike ShowFWHM, this ignores ShowImageQuality.
        /// </summary>
        public double FWHMOpacity
        {
            get
            {
                var fullScreenMode = this.fwhmSettings.FullScreen.Value;

                switch (fullScreenMode)
                {
                    case FWHMFullScreenMode.Hybrid:
                        return 0.5;

                    case FWHMFullScreenMode.GraphOnly:
                        return 1.0;
                }

                return 0.0;
            }
        }

        /// <summary>
        /// Returns null whenever ShowFWHM is false, so the bound graph receives nothing to draw.
        /// </summary>
        public IGraph FWHMGraph
        {
            get 
            {
                if (!this.ShowFWHM)
                {
                    return null;
                }

                return this.infinityApp.FWHMGraph.Graph;
            }
        }

        public IGraphParam FWHMGraphParam
        {
            get { return this.infinityApp.FWHMGraph.GraphParam; }
        }

        public IFullScreenControl FullScreenControl
        {
            get
            {
                return this.fullScreenControl;
            }
        }
        
        public IPopOutControl PopOutControl
        {
            get
            {
                return this.imagePopOut;
            }
        }

        public ICommand CloseApplication
        {
            get { return this.closeApplication; }
        }

        public ICommand MinimiseApplication
        {
            get { return this.minimiseApplication; }
        }

        public ICommand ShowChat
        {
            get { return this.showChat; }
        }

        public ICommand ShowSettings
        {
            get { return this.showSettings; }
        }

        public MainPageSettingsViewMode SettingsViewMode
        {
            get { return this.settingsViewMode; }
        }

        public bool HasLiveChat
        {
            get { return this.liveChat.IsRunning; }
        }

        public ILiveChat LiveChat
        {
            get { return this.liveChat; }
        }

        public bool IsInChatMode
        {
            get { return this.SettingsViewMode == MainPageSettingsViewMode.Chat; }
        }

        /// <summary>
        /// Reading this getter also sets ChatButtonStyle as a side effect, so the chat button style
        /// only changes when the badge text is re-read. With 10 messages and 6 viewed it returns
        /// "4" and sets the orange style. When the count is at or below the viewed number, for
        /// example after messages are cleared, it returns an empty string and sets the play style.
        /// </summary>
        public string NmrLiveChatMessagesUnseen
        {
            get
            {
                var nmr = this.liveChat.Messages.Count;

                if (nmr <= this.nmrLiveChatMessagesViewed)
                {
                    this.UpdateString(ref this.chatButtonStyle, "PlayButtonStyle", "ChatButtonStyle");    
                    return String.Empty;
                }

                this.UpdateString(ref this.chatButtonStyle, OrangeButtonStyle, "ChatButtonStyle");

                return (nmr - this.nmrLiveChatMessagesViewed).ToString();
            }
        }

        public string ChatButtonStyle
        {
            get { return this.chatButtonStyle; }
        }

        public bool ShowGoodBadStarInfo
        {
            get { return this.settings.HiddenSettings.ShowGoodBadStarInfo.Value; }
        }

        public string GoodBadStarInfo
        {
            get { return this.goodBadStarInfo; }
        }

        public string Title
        {
            get { return title; }
        }

        public bool ShowFineHistControl
        {
            get { return this.infinityApp.Settings.Settings.AdvancedSettings.FineHistControl.Value; }
        }
    }

    /// <summary>
    /// Wraps one VAL broadcaster for the view. Connect is enabled only while a stream name is set,
    /// Stop has no condition set here, and each broadcaster status update re-announces Status and
    /// raises this VM's own StatusUpdated.
    /// </summary>
    public class VALVM : VMBase
    {
        IVALBroadcaster val;
        SimpleCommand connect;
        SimpleCommand stop;

        public VALVM(IVALBroadcaster val)
            : base(null)
        {
            this.val = val;
            this.connect = new SimpleCommand(() => val.Connect());
            this.stop = new SimpleCommand(() => val.Disconnect());
            // Sets the initial Connect state from whatever stream name the broadcaster already
            // holds.
            this.AssertCanConnect();
            this.val.StatusUpdated += this.ValStatusUpdated;
        }

        protected override void DoShutdown()
        {
            this.val.StatusUpdated -= this.ValStatusUpdated;
        }

        private void ValStatusUpdated(object sender, EventArgs e)
        {
            this.FireChange("Status");
            this.FireStatusUpdated();
        }        

        /// <summary>
        /// Setting the name writes it through to the broadcaster and re-evaluates Connect. A name
        /// changed directly on the broadcaster is not re-checked by this VM.
        /// </summary>
        public string StreamName
        {
            get
            {
                return this.val.StreamName;
            }
            set
            {
                this.val.StreamName = value;
                this.AssertCanConnect();
            }
        }

        /// <summary>
        /// Null and empty names both disable Connect; a name made only of spaces enables it.
        /// </summary>
        private void AssertCanConnect()
        {
            this.connect.SetCanExecute(!String.IsNullOrEmpty(this.val.StreamName));
        }

        public VALBroadcastStatus Status
        {
            get { return this.val.Status; }
        }

        public System.Windows.Input.ICommand Connect
        {
            get { return this.connect; }
        }

        public System.Windows.Input.ICommand Stop
        {
            get { return this.stop; }
        }
        
        /// <summary>
        /// Raised after each broadcaster status update, right after the Status change notification.
        /// </summary>
        public event SimpleHandler StatusUpdated;
        private void FireStatusUpdated()
        {
            Tools.FireHandler(this.StatusUpdated);
        }
    }
}
