/*
 * Shows a WPF setup window on its own STA thread so the user can pick a camera. It remembers the
 * chosen name, serial, preview mode and show-settings option, and later finds and opens the
 * matching device. Choose starts the window thread and, when choosing is allowed, blocks on an
 * AutoResetEvent until Thread_Main has copied the dialog results. Connect scans device indices for
 * the stored name and serial and wraps the opened handle in an ASCOMCamera. Disconnect releases it
 * and closes any open window. The closeSetup field is shared between the window thread and
 * Disconnect and is guarded by padLock; it alone refers to the window, so the class loads where WPF is absent.
 */
namespace CameraDriver.Core.Model
{
    using ASCOM.Utilities;
    using Ixsalin.Core;
    using Ixsalin.Image;
    using CameraDriver.Core.View;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// Camera chooser.
    /// </summary>
    public class CameraChooser
    {
        /// <summary>
        /// Application name.
        /// </summary>
        private string appName;

        /// <summary>
        /// ARTEMIS DLL access.
        /// </summary>
        private IArtemisDLL dll;
        
        /// <summary>
        /// ASCOM trace logger.
        /// </summary>
        private TraceLogger traceLogger;

        /// <summary>
        /// Auto reset event for the camera setup window.
        /// </summary>
        private AutoResetEvent are;
        
        /// <summary>
        /// The dialog result.
        /// </summary>
        private bool? result;

        /// <summary>
        /// Object to sync changes.
        /// </summary>
        private object padLock;

        /// <summary>
        /// Closes the camera setup window on its own thread; null while no window is open.
        /// </summary>
        private Action closeSetup;

        /// <summary>
        /// Camera manager - available when the window has been loaded.
        /// </summary>
        private IDeviceManagerCamera cameraManager;

        /// <summary>
        /// Initializes a new instance of the CameraChooser class.
        /// </summary>
        /// <param name="appName">
        /// Application name.
        /// </param>
        /// <param name="dll">
        /// Artemis-enabled interface to the camera.
        /// </param>
        /// <param name="traceLogger">
        /// ASCOM trace logger to report activity.
        /// </param>
        public CameraChooser(
            string appName,
            IArtemisDLL dll,
            TraceLogger traceLogger)
        {
            this.appName = appName;
            this.dll = dll;
            this.traceLogger = traceLogger;
            // Empty strings mean no camera has been chosen yet.
            this.CameraName = string.Empty;
            this.CameraSerial = string.Empty;
            // Camera starts as the empty placeholder, so callers never see null before Connect
            // succeeds.
            this.Camera = ASCOMCameraEmpty.App;
            this.padLock = new object();
            // Created unsignalled. Each Thread_Main run calls Set once, which releases a single
            // WaitOne.
            this.are = new AutoResetEvent(false);
            this.result = null;
        }
        
        /// <summary>
        /// Show the setup window for camera selection.
        /// </summary>
        /// <param name="canChoose">
        /// Can perform a camera choice (prevent camera choice from inside controller).
        /// </param>
        /// <returns>
        /// True when the selection is successful; else false; else null when the window is not allowed to be shown.
        /// </returns>
        public bool? Choose(bool canChoose)
        {
            // Cleared so that the caller never receives the result of an earlier dialog.
            this.result = null;

            // Create new UI thread.
            Thread t = new Thread(() => this.Thread_Main(canChoose));
            // WPF windows need a single-threaded apartment, so the apartment state must be set
            // before Start.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();

            // Wait for the exit of the UI thread.
            if (canChoose)
            {
                // Only the choosing path waits. With canChoose false, the method returns at once,
                // normally with null, while the window keeps running.
                this.are.WaitOne();
            }

            return result;
        }

        /// <summary>
        /// Main method run by the wpf window.
        /// </summary>
        /// <param name="canChoose">
        /// Can perform a camera choice (prevent camera choice from inside controller).
        /// </param>
        private void Thread_Main(bool canChoose)
        {
            CameraSetupWindow setup;
            lock (this.padLock)
            {
                // Built under the lock so that Disconnect sees either null or a fully constructed
                // window, never one half-built.
                setup = new CameraSetupWindow(
                    this.appName,
                    this.dll,
                    this.traceLogger,
                    canChoose,
                    this.ShowCameraSettings);
                this.closeSetup = () => setup.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(setup.Close));
            }

            // cameraManager stays set after the window closes, so OnCameraConnected can still find
            // it later.
            this.cameraManager = setup.App.CameraManager;
            var connection = this.cameraManager.Camera.Connection;
            ((ISimpleUpdatable)connection.IsConnected).Updated += this.OnCameraConnected;
            // ShowDialog blocks this thread until the window closes. The handler is attached only
            // for that time, so the stored preview choice is applied each time the camera connects
            // inside the window.
            this.result = setup.ShowDialog();
            ((ISimpleUpdatable)connection.IsConnected).Updated -= this.OnCameraConnected;

            // Only true, meaning confirmed, copies the selection. False or null from a choosing
            // window clears the name, serial and preview, but ShowCameraSettings keeps its previous
            // value; closing the settings-only window that Connect opens keeps them all.
            if (this.result == true)
            {
                var device = this.cameraManager.SelectedDevice.Value;
                this.CameraName = device.Name;
                this.CameraSerial = device.Serial;
                this.IsPreview = this.cameraManager.Camera.PreviewModeControl.Preview.Value;
                this.ShowCameraSettings = setup.App.ShowCameraSettings.Value;
            }
            else if (canChoose)
            {
                this.CameraName = string.Empty;
                this.CameraSerial = string.Empty;
                this.IsPreview = false;
            }

            lock (this.padLock)
            {
                this.closeSetup = null;
            }

            // The event is signalled only after every result field is written, so a caller waiting
            // in Choose reads complete values.
            this.are.Set();
        }

        /// <summary>
        /// Close down the main UI.
        /// </summary>
        public void Close()
        {
        }
        
        /// <summary>
        /// Called when the camera has connected.
        /// </summary>
        private void OnCameraConnected()
        {
            // cameraManager is null until the first window has been built.
            if (this.cameraManager != null)
            {
                var camera = this.cameraManager.Camera;
                if (camera.Connection.IsConnected.Value)
                {
                    // Applies the IsPreview value held from the previous choice.
                    camera.PreviewModeControl.Preview.Value = this.IsPreview;
                }
            }
        }
        
        /// <summary>
        /// Connect to the camera matching the name and serial number.
        /// </summary>
        /// <returns>
        /// False if not found.
        /// </returns>
        public bool Connect()
        {
            // Up to 20 passes with a 200 ms pause after each, which means about 4 s of sleeping
            // before giving up.
            for (int attempts = 0; attempts < 20; ++attempts)
            {
                // Loop through valid devices.
                for (int deviceIndex = 0; deviceIndex < 16; ++deviceIndex)
                {
                    // Indices run from 0 to 15, and scanning stops at the first absent one, so
                    // devices after a gap are never reached.
                    if (!this.dll.DevicePresent(deviceIndex))
                    {
                        // Stop if not valid device.
                        break;
                    }

                    if (this.dll.DeviceIsCamera(deviceIndex))
                    {
                        // Compare device name.
                        string cameraName;
                        if (!this.dll.DeviceName(deviceIndex, out cameraName))
                        {
                            continue;
                        }

                        // Both name and serial must match exactly, compared case-sensitively; the
                        // first device matching both is opened.
                        if (cameraName != this.CameraName)
                        {
                            continue;
                        }

                        // Compare device serial number.
                        string cameraSerial;
                        if (!this.dll.DeviceSerial(deviceIndex, out cameraSerial))
                        {
                            continue;
                        }

                        if (cameraSerial != this.CameraSerial)
                        {
                            continue;
                        }

                        // Connect to the camera and store the DLL handle as a variable.
                        var dllHandle = this.dll.Connect(deviceIndex);

                        // Create new camera wrapper.
                        this.Camera = new ASCOMCamera(dllHandle, this.dll);

                        // Set up fast readout, depending on user selection.
                        if (this.Camera.CanFastReadout)
                        {
                            // FastReadout is only set when supported, because its setter throws
                            // PropertyNotImplementedException otherwise.
                            this.Camera.FastReadout = this.IsPreview;
                        }

                        if (this.ShowCameraSettings)
                        {
                            // Choose(false) opens the settings window without waiting, so Connect
                            // still returns immediately.
                            this.Choose(false);
                        }

                        return true;
                    }
                }

                Thread.Sleep(200);
            }

            // After 20 passes without a match, the placeholder is restored and false is returned.
            this.Camera = ASCOMCameraEmpty.App;
            return false;
        }

        /// <summary>
        /// Disconnect from the camera.
        /// </summary>
        public void Disconnect()
        {
            this.Camera.Disconnect();
            // Replacing the camera with the placeholder means later calls go to the empty camera,
            // not to the released handle.
            this.Camera = ASCOMCameraEmpty.App;

            lock (this.padLock)
            {
                if (this.closeSetup != null)
                {
                    // The window belongs to its own thread, so Close is marshalled through its
                    // Dispatcher. Invoke blocks until Close has run there.
                    this.closeSetup();
                }
            }
        }

        /// <summary>
        /// Gets or sets the camera name.
        /// </summary>
        public string CameraName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the camera serial.
        /// </summary>
        public string CameraSerial
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is preview.
        /// </summary>
        public bool IsPreview
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value indicating whether camera settings in the driver are shown.
        /// </summary>
        public bool ShowCameraSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the ASCOM camera. Must be called after "Connect"; else is empty ASCOM camera.
        /// </summary>
        public IASCOMCamera Camera
        {
            get;
            private set;
        }
    }
}
