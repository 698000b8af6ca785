/*
 * Builds the main borderless window and wires the whole application behind it. The constructor
 * starts a timing helper, initialises the WPF layer, and creates the core app and its view model,
 * which becomes the DataContext. It then creates the camera, display, guide, save, advanced, about
 * and hidden-settings windows, each given its view model and a name under a Settings/Windows
 * folder. Connection and script errors are reported through message boxes. Full-screen changes
 * arrive as callbacks from FullScreenControl, which save and restore the window's state, size and
 * position. Closing shuts down the factory, settings, position helper, app and WPF application in
 * turn.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Dusk.Core.Model;
using Dusk.Core.VM;
using Dusk.WPF.Views;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Dusk.WPF
	{
	public partial class MainWindow : Window, IIxsalinWindowWPF
		{
		#region Fields
		private readonly DuskApp app;
		private readonly ITimingHelperManager timing;
		private readonly DuskAppVM vm;
		private readonly ComponentFactoryWPF componentCreator;
		private readonly DuskSettings duskSettings;
		private readonly FullScreenControl fullScreenControl;
		/// <summary>
		/// Window state saved by OnFullScreen and put back by BackFromFullScreen.
		/// </summary>
		private WindowState oldState;
		private readonly WindowPositionHelper positionHelper;

		/// <summary>
		/// Position before going full screen; taken from the restore bounds when the window was
		/// maximized.
		/// </summary>
		private double oldLeft;
		private double oldTop;

		private readonly CameraWindow camWindow;
		private readonly AdvancedWindow advanced;
		private readonly AboutWindow about;
		private readonly SaveWindow save;
		private readonly DisplayWindow display;
		private readonly GuideWindow guideWindow;
		private readonly DisplayWindow guideDisplay;
		private readonly GuideInfoWindow guideInfoWindow;
		private readonly GuidePulseWindow guidePulseWindow;
		private readonly HiddenWindow hiddenWindow;
		#endregion

		#region Constructors
		public MainWindow()
			{
			// No system frame; the title comes from the DuskTitleBar in XAML, which full-screen
			// mode collapses.
			this.WindowStyle = WindowStyle.None;

			this.timing = Ixsalin.WPF.TimingHelperFactoryWPF.CreateWPF(1);

			Ixsalin.WPF.InitWPF.Init();

			// The same started timing helper is handed to the app and the view model below.
			this.timing.Start();

			ToolTipControl.SetBackgroundColour(System.Windows.Media.Brushes.Black);

			// The two callbacks run when the view model, which receives this control, switches
			// full screen on or off.
			this.fullScreenControl = new FullScreenControl(this.OnFullScreen, this.BackFromFullScreen);

			this.componentCreator = new ComponentFactoryWPF();

			AVICreator.Install(new AVICreatorWPF());

			this.app = new DuskApp(this.timing, Ixsalin.Core.IxsalinApplicationType.WPF,
				Ixsalin.WPF.OSHelperImageWPF.App,
				this.componentCreator,
				new ButtonImageManagerWPF());

			this.vm = new DuskAppVM(this.timing, this.app, this.fullScreenControl);
			// Set before InitializeComponent so the XAML bindings find the view model when they
			// are created.
			this.DataContext = this.vm;

			// Subscribed before any child window exists; both handlers only act on error states.
			this.app.EquipmentManager.Connection.Status.Updated += new SimpleHandler(EquipmentManagerStatusChanged);
			this.app.EquipmentManager.MainImager.Sequencer.ScriptRunner.Error.State.Updated += new SimpleHandler(SequenceScriptStateChanged);

			this.InitializeComponent();
			// The window is shown before the child windows are built, and each of them receives
			// this window.
			this.Show();

			var windowSettingsDir = Path.Combine(this.app.DataDir, "Settings", "Windows");

			this.camWindow = new CameraWindow(this, this.vm.CameraWindowVM, "CameraWindow", windowSettingsDir);
			this.display = new DisplayWindow(this, this.vm.DisplayWindowVM, "CameraDisplayWindow", windowSettingsDir);
			this.advanced = new AdvancedWindow(this, this.vm.AdvancedWindowVM, "AdvancedWindow", windowSettingsDir);
			this.about = new AboutWindow(this, this.vm.AboutWindowVM, "AboutWindow", windowSettingsDir);
			this.save = new SaveWindow(this, this.vm.SaveWindowVM, "SaveWindow", windowSettingsDir);
			this.guideWindow = new GuideWindow(this, this.vm.GuideVM, "GuideWindow", windowSettingsDir);
			this.guideDisplay = new DisplayWindow(this, this.vm.GuideDisplayWindowVM, "GuideDisplayWindow", windowSettingsDir);
			this.guideInfoWindow = new GuideInfoWindow(this, this.vm.CameraWindowVM.GuideTab.GuideInfoVM, "GuideInfoWindow", windowSettingsDir);
			this.guidePulseWindow = new GuidePulseWindow(this, this.vm.CameraWindowVM.GuideTab.GuidePulseVM, "GuidePulseWindow", windowSettingsDir);
			this.hiddenWindow = new HiddenWindow(this, this.vm.HiddenSettingsVM, "HiddenSettingsWindow", windowSettingsDir);

			// Settings are stored under the data folder from Tools.GetDataDir, while window files
			// use the app's DataDir.
			var dataDir = Ixsalin.Core.Tools.GetDataDir(this.app.AppName, true);

			this.duskSettings = new Core.Model.DuskSettings(dataDir, this.app,
				this.vm.AboutWindowVM,
				this.vm.AdvancedWindowVM,
				this.vm.CameraWindowVM,
				this.vm.DisplayWindowVM,
				this.vm.GuideVM,
				this.vm.SaveWindowVM,
				this.vm.GuideDisplayWindowVM
				);

			// Created last, keyed "MainWindow" in the same folder as the child window files.
			this.positionHelper = new WindowPositionHelper(windowSettingsDir, this, "MainWindow");
			}
		#endregion

		/// <summary>
		/// Runs on every status update; only the FailedToConnect status shows a box, with the connection's
		/// error message as text.
		/// </summary>
		private void EquipmentManagerStatusChanged()
			{
			var conn = this.app.EquipmentManager.Connection;

			if (conn.Status.Value == DeviceConnectionStatus.FailedToConnect)
				{
				System.Windows.MessageBox.Show(conn.ErrorMessage.Value, "Failed to Connect");
				}
			}

		/// <summary>
		/// MessageBox.Show is modal, so message and title are cleared and Ok performed only after
		/// the user dismisses the box.
		/// </summary>
		private void SequenceScriptStateChanged()
			{
			var err = this.app.EquipmentManager.MainImager.Sequencer.ScriptRunner.Error;

			if (err.State.Value == IxsalinErrorState.Error)
				{
				MessageBox.Show(err.Message.Value, err.Title.Value, MessageBoxButton.OK);
				err.Message.Value = String.Empty;
				err.Title.Value = String.Empty;
				err.Ok.Perform();
				}
			}

		/// <summary>
		/// Shutdown runs from the UI parts down to the app, then ends the WPF application.
		/// </summary>
		protected override void OnClosed(EventArgs e)
			{
			this.componentCreator.Shutdown();
			this.duskSettings.Shutdown();
			this.positionHelper.Shutdown();
			this.app.Shutdown();
			Application.Current.Shutdown();
			}

		#region Full Screen Handling
		/// <summary>
		/// Called by FullScreenControl; stretches the window over the whole screen that contains
		/// the mouse cursor.
		/// </summary>
		private void OnFullScreen()
			{
			this.oldState = WindowState;

			if (this.WindowState != WindowState.Maximized)
				{
				this.OldWidth = this.Width;
				this.OldHeight = this.Height;
				this.oldLeft = this.Left;
				this.oldTop = this.Top;
				}
			else
				{
				var r = this.RestoreBounds;
				this.OldWidth = r.Width;
				this.OldHeight = r.Height;
				this.oldLeft = r.Left;
				this.oldTop = r.Top;
				}

			this.TitleBar.Visibility = Visibility.Collapsed;

			// Switching to Normal first lets the new bounds apply to the visible window, not only
			// to its maximized restore bounds.
			this.WindowState = WindowState.Normal;
			System.Windows.Forms.Screen s = System.Windows.Forms.Screen.FromPoint(
					new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X,
						System.Windows.Forms.Cursor.Position.Y));

			// Example: with the cursor on a 1920x1080 screen whose bounds start at 1920,0, the
			// window becomes Left 1920, Top 0, Width 1920, Height 1080.
			var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
			var topLeft = fromDevice.Transform(new System.Windows.Point(s.Bounds.X, s.Bounds.Y));
			var size = fromDevice.Transform(new System.Windows.Vector(s.Bounds.Width, s.Bounds.Height));
			this.Left = topLeft.X;
			this.Top = topLeft.Y;
			this.Width = size.X;
			this.Height = size.Y;
			}

		/// <summary>
		/// Restores the state first, then the saved size and position, and shows the title bar
		/// again.
		/// </summary>
		private void BackFromFullScreen()
			{
			this.TitleBar.Visibility = Visibility.Visible;
			this.WindowState = this.oldState;

			this.Width = this.OldWidth;
			this.Height = this.OldHeight;
			this.Left = this.oldLeft;
			this.Top = this.oldTop;
			}
		#endregion

		#region Menu Items
		/// <summary>
		/// Menu handler that runs the same shutdown sequence as closing the window.
		/// </summary>
		private void Exit(object sender, RoutedEventArgs e)
			{
			this.Close();
			}
		#endregion

		#region IIxsalinWindow
		double IIxsalinWindowWPF.Top
			{
			get { return this.Top; }
			set { this.Top = value; }
			}

		double IIxsalinWindowWPF.Left
			{
			get { return this.Left; }
			set { this.Left = value; }
			}

		WindowState IIxsalinWindowWPF.WindowState
			{
			get { return this.WindowState; }
			set { this.WindowState = value; }
			}

		/// <summary>
		/// Saved width and height before full screen, also exposed through the window interface.
		/// </summary>
		public double OldWidth { get; set; }

		public double OldHeight { get; set; }

		bool IIxsalinWindowWPF.Topmost
			{
			get { return this.Topmost; }
			set { this.Topmost = value; }
			}
		#endregion
		}
	}
