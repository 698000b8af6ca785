/*
 * Drives the camera window's tabs and its child panels. The constructor builds one toggle per tab
 * and one per focus sub-page. Each toggle's on-action calls AssertTabPage or AssertFocusPage,
 * which sets every toggle in its group so that exactly one stays on. The window then opens on
 * Setup with the main focus page, creates the child tab models from the app's two imagers, and
 * links the advanced settings and the exposure speed to visibility. Hiding the guide or focuser
 * while its tab is open moves the window to the main camera tab.
 */
namespace Dusk.Core.VM
{
    using System;
    using Ixsalin.Core;
    using Ixsalin.Core.VM;
    using Model;
    using Ixsalin.Image;

    public class CameraWindowVM : IxsalinWindowVMBase
    {
        /// <summary>
        /// One entry per tab; currentTab and the five tab toggles must name the same entry.
        /// </summary>
        private enum TabPage
        {
            MainCamera,
            GuideCamera,
            Focuser,
            Sequencer,
            Setup
        }

        private enum TabPageFocus
        {
            MainCamera,
            GuideCamera
        }

        private readonly IDuskApp app;
        private readonly SetupTabVM setupTab;
        private readonly SequencerTabVM sequenceTabVM;
        private readonly FocusTabVM mainFocusTab;
        private readonly FocusTabVM guideFocusTab;
        private readonly GuideTabVM guideTab;
        private readonly MainCameraTabVM mainCameraTab;
        private readonly CameraInfoVM cameraInfoVM;

        private readonly Model.IAdvancedSettings advancedSettings;
        /// <summary>
        /// Written only by AssertTabPage; the visibility checks read it to find out which tab is
        /// open.
        /// </summary>
        private TabPage currentTab;

        /// <summary>
        /// Each toggle's on-action selects its tab through AssertTabPage or AssertFocusPage, and
        /// its off-action does nothing.
        /// </summary>
        private readonly SmartToggle goMainCameraTab;
        private readonly SmartToggle goGuideCameraTab;
        private readonly SmartToggle goFocuserTab;
        private readonly SmartToggle goSequencerTab;
        private readonly SmartToggle goSetupTab;

        private readonly SmartToggle goFocusMain;
        private readonly SmartToggle goFocusGuide;

        /// <summary>
        /// Holds "Visible" or "Collapsed", set by CheckSequencerVisibility.
        /// </summary>
        private readonly SmartHandler<String> showSequencer; 

        public CameraWindowVM(ITimingHelper timing,
                                IDuskApp app,
                                GuideVM guideVM, 
                                DisplayWindowVM guideDisplayVM, 
                                FWVM mainFWVM, 
                                FWVM guideFWVM,
                                SubframeVM mainSubFrameVM,
                                SubframeVM guideSubFrameVM,
                                SequencerTabVM sequenceWindowVM)
            : base(string.Empty, timing, isVisible:false)
        {
            this.app = app;
            var mainImager = app.EquipmentManager.MainImager;
            var guideImager = app.EquipmentManager.GuideImager;
            this.goMainCameraTab = new SmartToggle(new SmartAction(() => AssertTabPage(TabPage.MainCamera)), string.Empty, SmartAction.Empty, string.Empty);
            this.goGuideCameraTab = new SmartToggle(new SmartAction(() => AssertTabPage(TabPage.GuideCamera)), string.Empty, SmartAction.Empty, string.Empty);
            this.goFocuserTab = new SmartToggle(new SmartAction(() => AssertTabPage(TabPage.Focuser)), string.Empty, SmartAction.Empty, string.Empty);
            this.goSequencerTab = new SmartToggle(new SmartAction(() => AssertTabPage(TabPage.Sequencer)), string.Empty, SmartAction.Empty, string.Empty);
            this.goSetupTab = new SmartToggle(new SmartAction(() => AssertTabPage(TabPage.Setup)), string.Empty, SmartAction.Empty, string.Empty);
            this.goFocusMain = new SmartToggle(new SmartAction(() => AssertFocusPage(TabPageFocus.MainCamera)), "Main", SmartAction.Empty, "Main");
            this.goFocusGuide = new SmartToggle(new SmartAction(() => AssertFocusPage(TabPageFocus.GuideCamera)), "Guide", SmartAction.Empty, "Guide");
            this.showSequencer = new SmartHandler<string>();
            // These calls must come after all seven toggles exist, because each one sets every
            // toggle in its group.
            this.AssertTabPage(TabPage.Setup);
            this.AssertFocusPage(TabPageFocus.MainCamera);

            // One SetupTabVM is shared with both filter-wheel models, so both work against the
            // same setup object.
            this.setupTab = new SetupTabVM(app);
            mainFWVM.SetSetup(this.setupTab);
            guideFWVM.SetSetup(this.setupTab);
            this.sequenceTabVM = sequenceWindowVM;
            // Each child model gets the imager for its own side, and both focus tabs share
            // app.AdvancedSettings.
            this.mainCameraTab = new MainCameraTabVM(timing,  app.EquipmentManager.MainImager);
            this.guideTab = new GuideTabVM(guideImager, guideVM, guideDisplayVM);
            this.cameraInfoVM = new CameraInfoVM(mainImager.Camera, guideImager.Camera);
            this.mainFocusTab = new FocusTabVM(mainImager, app.AdvancedSettings);
            this.guideFocusTab = new FocusTabVM(guideImager, app.AdvancedSettings);

            #region Advanced Hiding
            advancedSettings = app.AdvancedSettings;
            AddFireChange(advancedSettings.ShowGuide, () => ShowGuide);
            // When ShowGuide changes, CheckGuideVisibility runs so that the guide tab does not
            // stay selected after it is hidden; the focuser pair below follows the same pattern.
            AddListen(advancedSettings.ShowGuide, CheckGuideVisibility, false);
            AddFireChange(advancedSettings.ShowFocuser, () => ShowFocuser);
            AddListen(advancedSettings.ShowFocuser, CheckFocuserVisibility, false);
            #endregion


            // Pairs each tab toggle's IsOn with the Show*Tab property that reports it.
            AddFireChange(this.goMainCameraTab.IsOn, () => this.ShowMainTab);
            AddFireChange(this.goGuideCameraTab.IsOn, () => this.ShowGuideTab);
            AddFireChange(this.goFocuserTab.IsOn, () => this.ShowFocuserTab);
            AddFireChange(this.goSequencerTab.IsOn, () => this.ShowSequencerTab);
            AddFireChange(this.goSetupTab.IsOn, () => this.ShowSetupTab);

            AddFireChange(this.goFocusMain.IsOn, () => this.ShowFocusMain);
            AddFireChange(this.goFocusGuide.IsOn, () => this.ShowFocusGuide);

            // Sequencer visibility is set at start and again whenever the exposure speed
            // changes.
            AddListen(app.EquipmentManager.MainImager.Camera.CameraSpecificOptions.ExposureSpeed.Value, CheckSequencerVisibility, true);
            AddFireChange(this.showSequencer, ()=>ShowSequencer);
        }

        /// <summary>
        /// Example: AssertTabPage(TabPage.Focuser) sets currentTab to Focuser, turns goFocuserTab
        /// on and the other four off, so ShowFocuserTab is the only true tab flag.
        /// </summary>
        private void AssertTabPage(TabPage page)
        {
            this.currentTab = page;
            this.goMainCameraTab.SetIsOn(page == TabPage.MainCamera);
            this.goGuideCameraTab.SetIsOn(page == TabPage.GuideCamera);
            this.goFocuserTab.SetIsOn(page == TabPage.Focuser);
            this.goSequencerTab.SetIsOn(page == TabPage.Sequencer);
            this.goSetupTab.SetIsOn(page == TabPage.Setup);
        }

        /// <summary>
        /// Applies the same rule to the two focus sub-pages; no field records which of them is
        /// current.
        /// </summary>
        private void AssertFocusPage(TabPageFocus page)
        {
            this.goFocusMain.SetIsOn(page == TabPageFocus.MainCamera);
            this.goFocusGuide.SetIsOn(page == TabPageFocus.GuideCamera);
        }

        /// <summary>
        /// Does nothing while ShowGuide is true. Once it is false and the guide tab is open, the
        /// main camera tab is selected instead; any other open tab stays as it is.
        /// </summary>
        private void CheckGuideVisibility()
        {
            if (this.advancedSettings.ShowGuide.Value) return;
            if(this.currentTab == TabPage.GuideCamera)
            {
                AssertTabPage(TabPage.MainCamera);
            }
        }

        /// <summary>
        /// Applies the same rule to the focuser tab and ShowFocuser.
        /// </summary>
        private void CheckFocuserVisibility()
        {
            if (this.advancedSettings.ShowFocuser.Value) return;
            if(this.currentTab == TabPage.Focuser)
            {
                AssertTabPage(TabPage.MainCamera);
            }
        }

        /// <summary>
        /// Collapses the sequencer only when the main camera's exposure speed equals Fast, compared
        /// as an int. Any other value gives "Visible".
        /// </summary>
        private void CheckSequencerVisibility()
        {
            if (this.app.EquipmentManager.MainImager.Camera.CameraSpecificOptions.ExposureSpeed.Value.Value == (int)Ixsalin.Image.CameraSpecificOptionsExposureSpeed.Fast)
                this.showSequencer.Value = "Collapsed";
            else
                this.showSequencer.Value = "Visible";
        }

        public ISmartToggle GoMainCameraTab { get { return this.goMainCameraTab; } }
        public ISmartToggle GoGuideCameraTab { get { return this.goGuideCameraTab; } }
        public ISmartToggle GoFocuserTab { get { return this.goFocuserTab; } }
        public ISmartToggle GoSequencerTab { get { return this.goSequencerTab; } }
        public ISmartToggle GoSetupTab { get { return this.goSetupTab; } }

        /// <summary>
        /// Each reads its toggle's current state; AssertTabPage keeps exactly one of these five
        /// true.
        /// </summary>
        public bool ShowMainTab { get { return this.goMainCameraTab.IsOn.Value; } }
        public bool ShowGuideTab { get { return this.goGuideCameraTab.IsOn.Value; } }
        public bool ShowFocuserTab { get { return this.goFocuserTab.IsOn.Value; } }
        public bool ShowSequencerTab { get { return this.goSequencerTab.IsOn.Value; } }
        public bool ShowSetupTab { get { return this.goSetupTab.IsOn.Value; } }

        public ISmartToggle GoFocusMain { get { return this.goFocusMain; } }
        public ISmartToggle GoFocusGuide { get { return this.goFocusGuide; } }

        public bool ShowFocusMain { get { return this.goFocusMain.IsOn.Value; } }
        public bool ShowFocusGuide { get { return this.goFocusGuide.IsOn.Value; } }

        /// <summary>
        /// Read from the advanced settings on each get.
        /// </summary>
        public bool ShowGuide { get { return this.advancedSettings.ShowGuide.Value; } }
        public bool ShowFocuser { get { return this.advancedSettings.ShowFocuser.Value; } }
        public string ShowSequencer { get { return this.showSequencer.Value; } }


        public SetupTabVM SetupTab { get { return this.setupTab; } }
        public SequencerTabVM SequencerTabVM { get { return this.sequenceTabVM; } }
        public FocusTabVM MainFocusTab { get { return this.mainFocusTab; } }
        public FocusTabVM GuideFocusTab { get { return this.guideFocusTab; } }
        public GuideTabVM GuideTab { get { return this.guideTab; } }
        public MainCameraTabVM MainCameraTab { get { return this.mainCameraTab; } }
        public CameraInfoVM CameraInfoVM { get { return this.cameraInfoVM; } }
        /// <summary>
        /// Taken from the app on each access rather than stored.
        /// </summary>
        public IButtonImageManager ButtonImageManager { get { return app.ButtonImageManager; } }

        /// <summary>
        /// Fixed arrow button types that do not depend on any state.
        /// </summary>
        public ButtonType LAI { get { return ButtonType.LeftArrowUp; }}
        public ButtonType RAI { get { return ButtonType.RightArrowUp; } }
    }
}
