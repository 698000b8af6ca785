using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dusk.Core.Model;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.WPF;
using Xunit;

namespace Ixsalin.Tests.Dusk
{
    /// <summary>
    /// Dusk built as its main window builds it, on a timing helper the test turns, in a data folder of its own.
    /// </summary>
    class DuskRig
    {
        public readonly string Dir = ProgramRunner.TempDir();
        public readonly TimingHelper Timing = new TimingHelper(null);
        public DuskApp App;
        public DuskAppVM VM;
        public DuskSettings Settings;

        public DuskRig Start()
        {
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, Dir);
            App = new DuskApp(Timing, IxsalinApplicationType.WPF, OSHelperImageStandard.App, new ComponentFactoryWPF(), null);
            VM = new DuskAppVM(Timing, App, new FullScreenControl(() => { }, () => { }));
            Settings = new DuskSettings(Tools.GetDataDir(App.AppName, true), App, VM.AboutWindowVM, VM.AdvancedWindowVM,
                VM.CameraWindowVM, VM.DisplayWindowVM, VM.GuideVM, VM.SaveWindowVM, VM.GuideDisplayWindowVM);
            return this;
        }

        public void Stop()
        {
            Settings.Shutdown();
            App.Shutdown();
        }

        public void Until(Func<bool> done, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Timing.Cycle();
                Thread.Sleep(5);
            }
        }

        public IImagerManager Main { get { return App.EquipmentManager.MainCameraManager; } }
        public IImagerManager Guide { get { return App.EquipmentManager.GuideCameraManager; } }
        public SetupTabVM Setup { get { return VM.CameraWindowVM.SetupTab; } }

        /// <summary>
        /// Picks the SDK camera with its own wheel and the ASCOM focuser for the main imager, the mock guide camera
        /// guiding through its own port for the guider, and connects.
        /// </summary>
        public DuskRig Connect()
        {
            Environment.SetEnvironmentVariable("ASCOM_PROFILE_DIR", Dir);
            new ASCOM.Helper.Profile { DeviceTypeV = "Focuser" }.Register("ASCOM.Simulator.Focuser", "Focuser Simulator");
            App.HiddenSettings.AllowMockGuideCamera.Value = true;
            var main = Setup.MainCameraImagerManagerVM;
            var guide = Setup.GuideCameraImagerManagerVM;
            Until(() => main.CameraDevices.Any(d => d.Serial == "1001") && guide.CameraDevices.Any(d => d.Name == "MockGuideCamera"));
            main.SelectedCamera = main.CameraDevices.First(d => d.Serial == "1001");
            guide.SelectedCamera = guide.CameraDevices.First(d => d.Name == "MockGuideCamera");
            Main.FilterWheelManager.Type.Value = FilterWheelSource.Internal;
            Main.FocuserManager.Type.Value = FocuserType.Other;
            main.ChooseFocuser.Perform();
            Guide.GuiderManager.Type.Value = GuiderControlSource.Camera;
            Setup.ConnectDisconnectToggle.On.Perform();
            return this;
        }
    }

    /// <summary>
    /// The jobs of Dusk's windows, on one connected Dusk.
    /// </summary>
    public class DuskJobTests : IClassFixture<DuskJobTests.Connected>
    {
        public class Connected : IDisposable
        {
            internal readonly DuskRig Rig = new DuskRig().Start().Connect();
            public void Dispose() { Rig.Stop(); }
        }

        readonly DuskRig rig;

        public DuskJobTests(Connected connected)
        {
            rig = connected.Rig;
            Environment.SetEnvironmentVariable(Tools.DataDirVariable, rig.Dir);
        }

        IPreFilteredImage TakeMainImage()
        {
            // Earlier images may still be on their way to the display; only one read out after the request counts.
            DateTime asked = DateTime.Now;
            IPreFilteredImage shown = null;
            SimpleHandler<IPreFilteredImage> onImage = i => { if (i.Image != null && i.Image.Details.DateObs >= asked) shown = i; };
            rig.Main.ImageFilter.PreFilterImage.Updated += onImage;
            rig.VM.CameraWindowVM.MainCameraTab.TakeImage.On.Perform();
            rig.Until(() => shown != null);
            rig.Main.ImageFilter.PreFilterImage.Updated -= onImage;
            return shown;
        }

        [Fact]
        public void ConnectingTheEquipmentConnectsEveryDevice()
        {
            Assert.Equal(DeviceConnectionStatus.Connected, rig.App.EquipmentManager.Connection.Status.Value);
            var info = rig.VM.CameraWindowVM.CameraInfoVM;
            Assert.Equal(new[] { "Connected", "Connected" }, new[] { info.MainCameraInfoConnected, info.GuideCameraInfoConnected });
            Assert.True(rig.Main.Focuser.IsConnected());
            Assert.Equal(5, rig.Main.FilterWheel.NmrPosition.Value);
        }

        [Fact]
        public void MainCameraImageReachesTheDisplay()
        {
            var image = TakeMainImage().Image;
            Assert.Equal(1392, image.Width());
            rig.Until(() => rig.Main.Camera.Status.Value == CameraStatus.Standby);
            rig.Timing.Cycle();
            Assert.Equal("Standby", rig.VM.DownloadPercent);
        }

        [Fact]
        public void SavingWritesTheShownImageWithTheSaveSettings()
        {
            TakeMainImage();
            var saver = (ImageSaver)rig.App.ImageSaver;
            saver.ShowDialog.Value = false;
            saver.FileName.Value = Path.Combine(rig.Dir, "Saved", "m42.fit");
            rig.VM.SaveWindowVM.Save.Perform();
            Assert.Equal(1040, new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadImage(saver.FileName.Value).Height());
        }

        [Fact]
        public void FilterWheelMovesToTheChosenSlot()
        {
            var wheel = rig.Main.FilterWheel;
            // The slider is set from the slot the wheel had on connecting, which an earlier test may have left at 4.
            rig.VM.MainFWVM.Target.Value = 1;
            rig.VM.MainFWVM.Target.Value = 4;
            rig.Until(() => wheel.State.Value == FilterWheelState.Moving);
            rig.Until(() => wheel.State.Value == FilterWheelState.Idle);
            Assert.Equal(3, wheel.Position.Value);
        }

        [Fact]
        public void SequenceOfTwoRowsSavesAnImageForEach()
        {
            var tab = rig.VM.SequencerTabVM;
            var sequence = rig.Main.SequenceManager.Sequence;
            sequence.ImageSaveLocation.Path.Value = Path.Combine(rig.Dir, "Sequence");
            sequence.ClearRows.Perform();
            tab.AddRow.Perform();
            tab.AddRow.Perform();
            foreach (var row in sequence.Rows)
                row.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(10);
            Assert.Equal(2, tab.SequenceRowsVM.Rows.Count);

            tab.SequencerVM.ToggleSequencer.On.Perform();
            Assert.True(tab.SequencerIsRunning);
            rig.Until(() => !tab.SequencerIsRunning);
            Assert.Equal(new[] { "Image_1_1_1_of_1.fit", "Image_2_2_1_of_1.fit" },
                Directory.GetFiles(sequence.ImageSaveLocation.Path.Value).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void AutoFocusRunStepsTheFocuserAndLeavesItAtTheFittedFocus()
        {
            var tab = rig.VM.CameraWindowVM.MainFocusTab;
            var focuser = (AutoFocuser)rig.Main.AutoFocuser;
            focuser.NmrPosition.Value.Value = 4;
            focuser.Range.Value.Value = 100;
            focuser.AutoFocusType.Value = AutoFocusType.Auto;
            rig.Main.Camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(10);
            int start = rig.Main.Focuser.Position.Value;
            TakeMainImage();

            tab.StartStopAutoFocus.On.Perform();
            Assert.True(tab.ShowProgress);
            rig.Until(() => !tab.StartStopAutoFocus.IsOn.Value);
            Assert.Equal(4, focuser.FocusVCurvePoints.Count);
            // the stand-in frames are alike at every step, and the fit then settles on the first one
            Assert.Equal(start - 50, focuser.VCurveResult.C);
            rig.Until(() => !rig.Main.Focuser.IsMoving.Value && rig.Main.Focuser.Position.Value == start - 50);
        }

        [Fact]
        public void CoolingButtonShowsOnWhileTheCameraCools()
        {
            var cooling = rig.VM.CameraWindowVM.MainCameraTab.Cooling;
            Assert.True(cooling.HasCooling);
            cooling.OnOffToggle.Toggle.Perform();
            rig.Until(() => cooling.OnOffToggle.IsOn.Value);
            cooling.OnOffToggle.Toggle.Perform();
            rig.Until(() => !cooling.OnOffToggle.IsOn.Value);
        }

        [Fact]
        public void FocuserMovesToThePositionSetThroughItsView()
        {
            var focuser = rig.VM.CameraWindowVM.MainFocusTab.Focuser;
            var target = (Ixsalin.Core.Control.ISettingsEditorSmartRangeIntValueItem)focuser.Settings.Items.Single(i => i.ID == "TargetPosition");
            int position = rig.Main.Focuser.Position.Value + 120;
            target.Range.Value.Value = position;
            focuser.SetPosition.Perform();
            rig.Until(() => !rig.Main.Focuser.IsMoving.Value && rig.Main.Focuser.Position.Value == position);
        }

        [Fact]
        public void GuideCalibrationThenAutoGuidingSendsPulses()
        {
            var tab = rig.VM.CameraWindowVM.GuideTab;
            var guider = (AutoGuider)rig.Guide.AutoGuider;
            guider.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(10);
            guider.CalibrationPulseMS.Value.Value = 100;
            tab.TakeImage.On.Perform();
            rig.Until(() => guider.SelectedStar.Value != null);

            tab.Calibrate.On.Perform();
            rig.Until(() => guider.CalibrationInfo.HasCalibrated.Value, 120);
            Assert.Equal(100, tab.CalibrationProgress);

            // A manual pulse north moves the star; auto guiding pulses it back south.
            tab.AutoGuide.On.Perform();
            rig.Until(() => guider.AutoGuideDataNS.Data.Count > 1);
            bool corrected = false;
            guider.Pulser.South.IsOn.Updated += () => corrected = true;
            tab.GuidePulseVM.PulseNorth.On.Perform();
            rig.Until(() => corrected);
            tab.AutoGuide.Off.Perform();
            var graph = tab.GuideInfoVM.GraphParamNS;
            Assert.Equal(new[] { 0.0, 25.0 }, new[] { graph.XMin, graph.XMax });
            Assert.True(graph.YMin <= -6 && graph.YMax >= 6);
        }

        [Fact]
        public void ExposureTimeItemSetsTheNextImagesExposure()
        {
            var item = (ISettingsEditorSmartRangeTimeSpanValueItem)rig.VM.CameraWindowVM.MainCameraTab.ExposureSettings.Settings.Items
                .Single(i => i.ID == "ExposureTime");
            item.Range.Value.Value = TimeSpan.FromMilliseconds(20);
            Assert.Equal(TimeSpan.FromMilliseconds(20), TakeMainImage().Image.Details.ExposureTime);
        }
    }

    public class DuskRuleTests
    {
        [Fact]
        public void SettingsAndWindowListComeBackAfterARestart()
        {
            var rig = new DuskRig().Start();
            // With no settings file only the camera window opens.
            Assert.Equal(new[] { true, false }, new[] { rig.VM.CameraWindowVM.ShowHideToggle.IsOn.Value, rig.VM.AboutWindowVM.ShowHideToggle.IsOn.Value });
            rig.VM.AboutWindowVM.ShowHideToggle.Toggle.Perform();
            rig.VM.SaveWindowVM.ShowHideToggle.Toggle.Perform();
            rig.App.AdvancedSettings.ShowHFR.Value = true;
            rig.App.ImageSaver.FileType.Value = ImageSaveType.TIFF;
            rig.App.HistSettings.XAxisType.Value = HistogramAxisType.Log;
            rig.App.GuideHistSettings.YAxisType.Value = HistogramAxisType.Log;
            rig.Stop();

            rig.Start();
            Assert.Equal(new[] { true, true, true }, new[] { rig.VM.CameraWindowVM.ShowHideToggle.IsOn.Value,
                rig.VM.AboutWindowVM.ShowHideToggle.IsOn.Value, rig.VM.SaveWindowVM.ShowHideToggle.IsOn.Value });
            Assert.True(rig.App.AdvancedSettings.ShowHFR.Value);
            Assert.Equal(ImageSaveType.TIFF, rig.App.ImageSaver.FileType.Value);
            // The histogram settings reach the histograms they name.
            Assert.Equal(new[] { HistogramAxisType.Log, HistogramAxisType.Normal, HistogramAxisType.Normal, HistogramAxisType.Log },
                new[] { rig.VM.ImageHistogram.XAxisType.Value, rig.VM.ImageHistogram.YAxisType.Value,
                    rig.VM.GuideVM.ImageHistogram.XAxisType.Value, rig.VM.GuideVM.ImageHistogram.YAxisType.Value });
            rig.Stop();
        }

        [Fact]
        public void AWindowLeftOnIsShownAgainAfterARestart()
        {
            var rig = new DuskRig().Start();
            rig.VM.DisplayWindowVM.ShowHideToggle.Toggle.Perform();
            rig.Stop();

            // Started again as the main window starts it: the display window listens to its toggle before the settings load.
            rig.App = new DuskApp(rig.Timing, IxsalinApplicationType.WPF, OSHelperImageStandard.App, new ComponentFactoryWPF(), null);
            rig.VM = new DuskAppVM(rig.Timing, rig.App, new FullScreenControl(() => { }, () => { }));
            var display = rig.VM.DisplayWindowVM.ShowHideToggle.IsOn;
            bool shown = false;
            display.Updated += () => shown = display.Value;
            rig.Settings = new DuskSettings(Tools.GetDataDir(rig.App.AppName, true), rig.App, rig.VM.AboutWindowVM, rig.VM.AdvancedWindowVM,
                rig.VM.CameraWindowVM, rig.VM.DisplayWindowVM, rig.VM.GuideVM, rig.VM.SaveWindowVM, rig.VM.GuideDisplayWindowVM);
            Assert.True(shown);
            rig.Stop();
        }

        [Fact]
        public void CameraWindowTabsActAsOneGroupAndLeaveAHiddenTab()
        {
            var rig = new DuskRig().Start();
            var window = rig.VM.CameraWindowVM;
            Assert.True(window.ShowSetupTab);
            window.GoGuideCameraTab.On.Perform();
            Assert.Equal(new[] { false, true, false }, new[] { window.ShowSetupTab, window.ShowGuideTab, window.ShowMainTab });

            rig.App.AdvancedSettings.ShowGuide.Value = false;
            Assert.Equal(new[] { false, true }, new[] { window.ShowGuideTab, window.ShowMainTab });
            rig.Stop();
        }

        [Fact]
        public void ConnectingAWheelNobodyChoseReportsTheFailure()
        {
            var rig = new DuskRig().Start();
            rig.Main.FilterWheelManager.Type.Value = FilterWheelSource.External;
            rig.Setup.ConnectDisconnectToggle.On.Perform();
            var connection = rig.App.EquipmentManager.Connection;
            Assert.Equal(DeviceConnectionStatus.FailedToConnect, connection.Status.Value);
            Assert.Contains("Filterwheel", connection.ErrorMessage.Value);
            rig.Stop();
        }

        [Fact]
        public void DisplayWindowShowsTheOtherBoolSettingsOnlyInSubFrameMode()
        {
            var rig = new DuskRig().Start();
            var items = rig.VM.DisplayWindowVM.SettingsEditor.Items;
            var subFrameMode = (ISettingsEditorBoolItem)items.Single(i => i.ID == "SubFrameMode");
            var xFlip = items.Single(i => i.ID == "XFlip");
            Assert.Equal(new[] { true, false }, new[] { subFrameMode.IsVisible, xFlip.IsVisible });
            subFrameMode.Value = true;
            Assert.True(xFlip.IsVisible);
            subFrameMode.Value = false;
            Assert.False(xFlip.IsVisible);
            rig.Stop();
        }
    }
}
