/*
 * Sets up the main window: initialises the WPF support library, creates one timing manager shared
 * by the application model and view model, stores the window position under the model's data
 * directory, binds the view model and starts the timer. Closing stops the camera exposure, then
 * shuts down the timer, model, view model and position helper in turn. A static frame callback
 * counts fast-mode frames and works out their arrival rate.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using Ixsalin.WPF.Controls;
using BrivaRel.Model;
using BrivaRel.VM;

namespace BrivaRel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Static Test Members
        private static Stopwatch sw;
        /// <summary>
        /// Frames received so far; zero means the next frame is the first and triggers setup.
        /// </summary>
        private static int nImage;
        private static CameraFastModeImageManager imageManager;
        #endregion

        private ITimingHelperManager timing;

        private BrivaRelApp app;
        private BrivaRelVM vm;
        private WindowPositionHelperStandard windowPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            //initialise WPF framework
            InitWPF.Init();

            //Setup timing
            timing = TimingHelperFactoryWPF.CreateWPF(1);

            //Setup main application model
            app = new BrivaRelApp(timing);

            //setup main view model
            vm = new BrivaRelVM(timing, app);

            //Save last window position
            windowPosition = new WindowPositionHelperStandard(app.DataDir, this);

            DataContext = vm;
            InitializeComponent();
            foreach (var property in new[] { ImageControl.CurrentCursorLocationPxProperty, ImageControl.CurrentCursorValueProperty })
            {
                DependencyPropertyDescriptor.FromProperty(property, typeof(ImageControl)).AddValueChanged(ImageView, OnImageCursorChanged);
            }

            // Started last, once the model, view model and window all exist.
            timing.Start();
        }        

        /// <summary>
        /// Hands the pixel under the cursor, as the image control works it out, to the viewer while
        /// the app asks for it (ReportMouseImageValue); the header shows MouseImageValue.
        /// </summary>
        private void OnImageCursorChanged(object sender, EventArgs e)
        {
            if (app.ImageViewer.ReportMouseImageValue.Value)
            {
                app.ImageViewer.MouseImageX.Value = (int)ImageView.CurrentCursorLocationPx.X;
                app.ImageViewer.MouseImageY.Value = (int)ImageView.CurrentCursorLocationPx.Y;
                app.ImageViewer.MouseImageValue.Value = (float)ImageView.CurrentCursorValue;
            }
        }

        #region Private Test Methods
        private static void OnFastImage(IntPtr handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer, IntPtr info)
        {
            // Static state persists across calls, so the stopwatch and manager are created only on
            // the first frame.
            if (nImage == 0)
            {
                sw = Stopwatch.StartNew();
                imageManager = new CameraFastModeImageManager(null);
            }

            imageManager.Update(x, y, w, h, binx, biny, imageBuffer, info, default(ImageType), 1.0, 1.0, TimeSpan.FromMilliseconds(1), DateTime.Now, 0, 0, 0, 0, 0, 0.0, 0.0);
            nImage++;
            // Every 25th frame, skipping the first.
            if (nImage > 1 && nImage % 25 == 0)
            {
                // The stopwatch began at frame one, so nImage - 1 intervals have elapsed; for
                // example, 25 frames in 2000 ms gives 24 / 2.0 = 12 frames per second.
                var captureRate = (nImage - 1) / (0.001 * sw.ElapsedMilliseconds);
            }
        }
        #endregion

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.Closing"/> event.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Stopped first, while the model it belongs to is still running.
            app.ActiveCamera.StopExposure();
            //shutdown our timing manager
            timing.Stop();
            //shutdown our main model
            app.Shutdown();
            //shutdown our main vm
            vm.Shutdown();
            //finally, shutdown our window position helper
            windowPosition.Shutdown();

            base.OnClosing(e);
        }
    }
}
