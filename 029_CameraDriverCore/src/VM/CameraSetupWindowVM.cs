using System.Collections.ObjectModel;
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;
using System;
using CameraDriver.Core.Model;

namespace CameraDriver.Core.VM
{
    /// <summary>
    /// A VM for Camera Selection
    /// </summary>
    public class CameraSetupWindowVM : Ixsalin.Core.VM.StandardAppVM
    {
        private ICameraSetupWindowApp app;

        private ObservableCollection<IDevice> cameraDevices;

        /// <summary>
        /// The View Model for the Chooser WPF View
        /// </summary>
        public CameraSetupWindowVM(ITimingHelper timing, ICameraSetupWindowApp app)
            : base(timing, app)
        {
            this.app = app;

            AppVersionDescriptionShort = string.Format("{0} {1}", Path.GetFileName(app.AppName), app.Version);
            cameraDevices = new ObservableCollection<IDevice>();
            CameraSettings = new CameraSettingsVM(app.CameraManager.Camera);
            AddListen(app.CameraManager,
                            () => UpdateDevices(), true);

            AddFireChange(app.CameraManager.SelectedDevice, () => SelectedCamera);
            AddFireChange(app.Trace, () => Trace);          
            
            ShowPleaseWait = true;

            // Set a quick timeout for the PleaseWait to go
            timing.CallNextCycle(() =>
            {
                ShowPleaseWait = false;
                FireChange(() => ShowPleaseWait);
            });
        }

        private void UpdateDevices()
        {
            if(app.CanChooseCamera.Value)
            {
                IDevice selectedDevice = SelectedCamera;
                cameraDevices.Clear();
                foreach (var d in app.CameraManager)
                {
                    cameraDevices.Add(d);
                }
                SelectedCamera = selectedDevice;
            }
        }

        /// <summary>
        /// The Application version description, in a short form suitable for a small display area
        /// </summary>
        public string AppVersionDescriptionShort { get; private set; }

        /// <summary>
        /// A list of capture devices
        /// </summary>
        public ObservableCollection<IDevice> CameraDevices
        {
            get { return cameraDevices; }
        }

        /// <summary>
        /// Gets or sets the selected camera
        /// </summary>
        public IDevice SelectedCamera
        {
            get { return app.CameraManager.SelectedDevice.Value; }
            set { app.CameraManager.SelectedDevice.Value = value; }
        }

        /// <summary>
        /// The camera settings control VM
        /// </summary>
        public CameraSettingsVM CameraSettings
        {
            get;
            private set;
        }


        /// <summary>
        /// Get the title of the window (depending on the capability)
        /// </summary>
        public string Title
        {
            get
            {
                if (app.CanChooseCamera.Value)
                {
                    return "Orbitar Camera Chooser";
                }
                else
                {
                    return "Orbitar Camera Settings";
                }
            }
        }

        /// <summary>
        /// The OK command
        /// </summary>
        public ISmartAction OK
        {
            get { return app.OK; }
        }

        /// <summary>
        /// The cancel command
        /// </summary>
        public ISmartAction Cancel
        {
            get { return app.Cancel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether trace is enabled
        /// </summary>
        public bool Trace
        {
            get { return app.Trace.Value; }
            set { app.Trace.Value = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the trace option can be edited (only when you have disconnected the plugin)
        /// </summary>
        public bool CanEditTrace
        {
            get { return app.CanChooseCamera.Value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the please wait view is displayed (on startup)
        /// </summary>
        public bool ShowPleaseWait { get; set; }

        public bool CanChooseCamera
        {
            get { return app.CanChooseCamera.Value; }
            set { app.CanChooseCamera.Value = value; }
        }

        public bool ShowCameraSettings
        {
            get { return app.ShowCameraSettings.Value; }
            set { app.ShowCameraSettings.Value = value; }
        }
    }
}
