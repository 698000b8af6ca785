/*
 * Shows one of two panels, depending on whether the driver's camera is already connected. When it
 * is not connected, the form probes attached devices and briefly connects to each new one to read
 * its description and column-repair support. It lists those cameras in a combo box and, on OK,
 * writes every listed camera's settings to the ASCOM profile under its USB serial, plus the
 * selected serial as the default. Sensor options edited here go straight into the selected
 * camera's option object as each control changes. When connected, it drives the cooler, setpoint
 * and fast readout through the Camera object, polls cooler power and temperature every second, and
 * stores the setpoint on Close.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Windows.Forms;

using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using System.Collections.Generic;


namespace ASCOM.Ixsalin
{
    [System.Runtime.InteropServices.ComVisible(false)]					// Form not registered for COM!
    public partial class SetupDialogForm : Form
    {
        /// <summary>
        /// Must be assigned before the form loads, because Load, the OK handler and every
        /// connected-mode handler read it without a null check.
        /// </summary>
        internal Camera AscomCamera;
        /// <summary>
        /// Created once by LoadConnectedDialog when the camera can set its temperature and stays
        /// null otherwise, which is why every close path tests it before stopping it.
        /// </summary>
        private System.Timers.Timer coolerTimer;
        /// <summary>
        /// Index-aligned with cmboCameraType's items because the combo is filled from this list in
        /// the same order; every handler uses the combo's SelectedIndex directly as an index here.
        /// </summary>
        private readonly List<ArtCamera> cameras = new List<ArtCamera>();
        /// <summary>
        /// True while LoadConnectedDialog fills the connected-panel controls, so their change
        /// events don't write the loaded values back to the camera.
        /// </summary>
        private bool inInit;

        public SetupDialogForm()
        {
            InitializeComponent();
            // Sets up the debug reporter with its data directory before LoadSetupDialog writes its
            // scan messages through it.
            global::Ixsalin.Core.DebugReporter.Init(global::Ixsalin.Core.Tools.GetDataDir("ASCOM-Camera", true));

            // Every per-camera sensor control starts hidden and is wired here rather than in the
            // designer; cmboCameraType_SelectedIndexChanged and
            // AssertIxsalinHorizonOptionsVisibility reveal only those the selected camera
            // supports.
            checkBoxCorrectColumns.Visible = false;
            checkBoxCorrectColumns.CheckedChanged += checkBoxCorrectColumns_CheckedChanged;

            gainLabel.Visible = false;
            gainUpDown.Visible = false;
            gainUpDown.ValueChanged += OnCMOSGainUpDownValueChanged;

            offsetLabel.Visible = false;
            offsetUpDown.Visible = false;
            offsetUpDown.ValueChanged += OnCMOSOffsetUpDownValueChanged;

            presetLabel.Visible = false;
            // Binding the enum values makes each item, and so SelectedValue, an enum value that
            // OnPresetComboSelectedValueChanged can cast back directly.
            presetCombo.DataSource = Enum.GetValues( typeof(global::Ixsalin.Image.IxsalinHorizonGOPresetMode) );
            presetCombo.Visible = false;
            presetCombo.SelectedValueChanged += OnPresetComboSelectedValueChanged;

            padDataCheckBox.Visible = false;
            padDataCheckBox.CheckedChanged += OnPadDataCheckBoxChanged;

            evenIlluminationCheckBox.Visible = false;
            evenIlluminationCheckBox.CheckedChanged += OnEvenIlluminationCheckBoxChanged;
        }

        /// <summary>
        /// Sends the column-repair choice to the camera as soon as the box changes, instead of
        /// waiting for OK, by connecting again to its device for the moment it takes, as the scan
        /// disconnected it; it is ignored while no camera is selected (index -1).
        /// </summary>
        private void checkBoxCorrectColumns_CheckedChanged(object sender, EventArgs e) {
            var camIndex = cmboCameraType.SelectedIndex;
            if (camIndex < 0) return;
            var handle = global::Ixsalin.Core.ArtemisDLL.Direct.Connect(cameras[camIndex].Id);
            global::Ixsalin.Core.ArtemisDLLWrapper.SetColumnRepairFixColumns(handle, checkBoxCorrectColumns.CheckState == CheckState.Checked);
            global::Ixsalin.Core.ArtemisDLL.Direct.Disconnect(handle);
        }

        /// <summary>
        /// Only stores the choice in the selected camera's options object; nothing is sent to the
        /// device or written to the profile here.
        /// </summary>
        private void OnPadDataCheckBoxChanged( object sender, EventArgs e )
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;
            cameras[camIndex].CameraSpecificOptions.IxsalinHorizonPadData.Value = padDataCheckBox.Checked;
        }

        private void OnEvenIlluminationCheckBoxChanged( object sender, EventArgs e )
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;
            cameras[camIndex].CameraSpecificOptions.IxsalinHorizonEvenIllumination.Value = evenIlluminationCheckBox.Checked;
        }

        /// <summary>
        /// The decimal value is cast to ushort, which drops any fraction: with the two decimal
        /// places the designer gives this box, 12.75 is stored as 12.
        /// </summary>
        private void OnCMOSGainUpDownValueChanged( object sender, EventArgs e )
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;
            cameras[camIndex].CameraSpecificOptions.IxsalinHorizonCustomGain.Value = ( ushort )gainUpDown.Value;
        }

        /// <summary>
        /// Same pattern as gain; the offset box has no decimal places, so the cast keeps the whole
        /// value.
        /// </summary>
        private void OnCMOSOffsetUpDownValueChanged( object sender, EventArgs e )
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;
            cameras[camIndex].CameraSpecificOptions.IxsalinHorizonCustomOffset.Value = ( ushort )offsetUpDown.Value;
        }

        /// <summary>
        /// Besides storing the preset, this re-evaluates visibility, because switching to or from
        /// Custom decides whether gain and offset can be edited.
        /// </summary>
        private void OnPresetComboSelectedValueChanged( object sender, EventArgs e )
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;
            cameras[camIndex].CameraSpecificOptions.IxsalinHorizonGOPresetMode.Value = ( global::Ixsalin.Image.IxsalinHorizonGOPresetMode )presetCombo.SelectedValue;
            AssertIxsalinHorizonOptionsVisibility();
        }

        /// <summary>
        /// Gain and offset are shown only when the camera reports a range for them. If the camera
        /// also supports presets, they show only while Custom is chosen; with presets unsupported,
        /// the range alone decides. For example, a supported preset set to anything but Custom
        /// hides both even when ranges exist. Pad data and even illumination follow only their own
        /// HasOption flags.
        /// </summary>
        private void AssertIxsalinHorizonOptionsVisibility()
        {
            var camIndex = cmboCameraType.SelectedIndex;
            if( camIndex < 0 ) return;

            var camera = cameras[camIndex];
            var options = camera.CameraSpecificOptions;

            var presetOption = options.IxsalinHorizonGOPresetMode;

            bool showGain = false;
            bool showOffset = false;
            
            if( presetOption.HasOption.Value )
            {
                if( presetOption.Value == global::Ixsalin.Image.IxsalinHorizonGOPresetMode.Custom )
                {
                    showGain = options.IxsalinHorizonCustomGain.HasRange.Value;
                    showOffset = options.IxsalinHorizonCustomOffset.HasRange.Value;
                }
            }
            else
            {
                showGain = options.IxsalinHorizonCustomGain.HasRange.Value;
                showOffset = options.IxsalinHorizonCustomOffset.HasRange.Value;
            }

            gainLabel.Visible = showGain;
            gainUpDown.Visible = showGain;
            offsetLabel.Visible = showOffset;
            offsetUpDown.Visible = showOffset;
            padDataCheckBox.Visible = options.IxsalinHorizonPadData.HasOption.Value;
            evenIlluminationCheckBox.Visible = options.IxsalinHorizonEvenIllumination.HasOption.Value;
        }

        /// <summary>
        /// Trace state is written here unconditionally because SaveSetup, which also writes it,
        /// runs only when the camera is not connected.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e) // OK button event handler
        {
            using( var profile = new Profile("Camera", true) )
            {
                profile.WriteValue(Camera.DriverId, "TraceState", checkBoxTraceOn.Checked.ToString(CultureInfo.InvariantCulture));
            }

            if (!AscomCamera.Connected)
            {
                SaveSetup();
            }

            // And exit
            if ( coolerTimer != null )
            {
                coolerTimer.Enabled = false;
                coolerTimer.Elapsed -= CoolerTimerElapsed;
                coolerTimer.Dispose();
            }
            Dispose();
        }

        /// <summary>
        /// Saves nothing to the profile, though the trace checkbox has already changed Log.Enabled
        /// live.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e) // Cancel button event handler
        {
            if ( coolerTimer != null )
            {
                coolerTimer.Enabled = false;
                coolerTimer.Elapsed -= CoolerTimerElapsed;
                coolerTimer.Dispose();
            }
            Dispose();
        }

        /// <summary>
        /// Opens the ASCOM site in the default browser. Only a Win32Exception with this one error
        /// code shows a message, any other Win32Exception is caught with no message, and any other
        /// exception shows its message.
        /// </summary>
        private void BrowseToAscom(object sender, EventArgs e) // Click on ASCOM logo event handler
        {
            try
            {
                System.Diagnostics.Process.Start("http://ascom-standards.org/");
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }

        private void SetupDialogForm_Load(object sender, EventArgs e)
        {
            // Narrows the form to one column: both load paths move their panel to Left 0, while
            // panelConnectedDialog otherwise sits at x 208 in the designer layout.
            Width = 208;
            labelDriverVersionString.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            if (AscomCamera.Connected)
            {
                LoadConnectedDialog();
            }
            else
            {
                LoadSetupDialog();
            }

            WindowState = FormWindowState.Minimized;
            Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Only the selected camera takes its values from the controls; the others are written back
        /// with the values they were loaded with. The selected serial goes to the top-level
        /// UsbSerial value with an empty subkey, which LoadSetupDialog reads back to preselect it.
        /// With no selection, nothing is written.
        /// </summary>
        private void SaveSetup()
        {

            using (var profile = new Profile("Camera", true))
            {
                int currentIndex = cmboCameraType.SelectedIndex;
                if (currentIndex < 0) return;

                profile.WriteValue(Camera.DriverId, "TraceState", checkBoxTraceOn.Checked.ToString(CultureInfo.InvariantCulture));
                profile.WriteValue(Camera.DriverId, "UsbSerial", cameras[currentIndex].UsbSerial, "");

                cameras[currentIndex].HighPriority = chkHighPriority.Checked;
                cameras[currentIndex].IsColour = checkBoxColourCamera.Checked;
                cameras[currentIndex].BayerOffsetX = (int)numericUpDownBayerOffsetX.Value;
                cameras[currentIndex].BayerOffsetY = (int)numericUpDownBayerOffsetY.Value;

                foreach (var cam in cameras)
                {
                    SaveCameraSetup(cam);
                }
            }
        }

        /// <summary>
        /// Each camera's settings live under a profile subkey named by its USB serial, and a camera
        /// with no serial is skipped. Booleans are stored as True/False strings, which
        /// LoadCameraSetup reads back with bool.Parse, and offsets as invariant-culture integers.
        /// </summary>
        private void SaveCameraSetup(ArtCamera camera)
        {
            var id = camera.UsbSerial;
            if (string.IsNullOrEmpty(id)) return;

            using (var profile = new Profile("Camera", true))
            {
                profile.WriteValue(Camera.DriverId, "Name", camera.Name, id);
                profile.WriteValue(Camera.DriverId, "UsbSerial", camera.UsbSerial, id);

                profile.WriteValue(Camera.DriverId, "HighPriority", camera.HighPriority.ToString(), id);
                profile.WriteValue(Camera.DriverId, "HighSpeed", camera.HighSpeed.ToString(), id);
                profile.WriteValue(Camera.DriverId, "IsColour", camera.IsColour.ToString(), id);
                profile.WriteValue(Camera.DriverId, "BayerOffsetX", camera.BayerOffsetX.ToString(CultureInfo.InvariantCulture), id);
                profile.WriteValue(Camera.DriverId, "BayerOffsetY", camera.BayerOffsetY.ToString(CultureInfo.InvariantCulture), id);
            }
        }

        /// <summary>
        /// Returns a camera carrying only the serial unless that serial's subkey holds a matching
        /// UsbSerial value, which SaveCameraSetup writes. Only then are the stored fields read,
        /// with missing values defaulting to false and 0. An empty id yields a camera with nothing
        /// set.
        /// </summary>
        private static ArtCamera LoadCameraSetup(string usbId)
        {
            var camera = new ArtCamera();
            if (string.IsNullOrEmpty(usbId)) return camera;

            camera.UsbSerial = usbId;
            using ( var profile = new Profile("Camera", true) )
            {
                var serial = profile.GetValue(Camera.DriverId, "UsbSerial", usbId, "");
                if (serial == usbId)
                {
                    camera.Name = profile.GetValue(Camera.DriverId, "Name", usbId, "");

                    camera.HighPriority = bool.Parse(profile.GetValue(Camera.DriverId, "HighPriority", usbId, false.ToString()));
                    camera.HighSpeed = bool.Parse(profile.GetValue(Camera.DriverId, "HighSpeed", usbId, false.ToString()));
                    camera.IsColour = bool.Parse(profile.GetValue(Camera.DriverId, "IsColour", usbId, false.ToString()));
                    camera.BayerOffsetX = int.Parse(profile.GetValue(Camera.DriverId, "BayerOffsetX", usbId, "0"), CultureInfo.InvariantCulture);
                    camera.BayerOffsetY = int.Parse(profile.GetValue(Camera.DriverId, "BayerOffsetY", usbId, "0"), CultureInfo.InvariantCulture);
                }
            }
            return camera;
        }

        /// <summary>
        /// Shows the selection panel, rebuilds the camera list from attached devices, fills the
        /// combo and preselects the camera whose serial was saved as the default.
        /// </summary>
        private void LoadSetupDialog()
        {
            panelSelectDialog.Left = 0;
            panelSelectDialog.Visible = true;
            panelConnectedDialog.Visible = false;
            cmdOK.Visible = true;
            cmdCancel.Visible = true;
            cmdClose.Visible = false;
            checkBoxColourCamera.Visible = true;
            checkBoxTraceOn.Checked = Camera.Log.Enabled;

            global::Ixsalin.Core.DebugReporter.WriteMessage("LoadSetupDialog");

            // check how many cameras
            int n = 0;
            while (global::Ixsalin.Core.ArtemisDLL.Direct.DevicePresent(n) && global::Ixsalin.Core.ArtemisDLL.Direct.DeviceIsCamera(n))
            {
                string name;
                if (global::Ixsalin.Core.ArtemisDLL.Direct.DeviceName(n, out name))
                    global::Ixsalin.Core.DebugReporter.WriteMessage( string.Format("Found Camera: {0} {1}",n,name) );
                n++;
            }

            // go thought each device to see if they are cameras
            for (int hsc = 0; hsc < 2; hsc++)
            {
                // Indices 0 to 16 are probed, and devices that aren't cameras are skipped.
                for (int i = 0; i <= 16; i++)
                {
                    if (!global::Ixsalin.Core.ArtemisDLL.Direct.DeviceIsCamera(i))
                    {
                        continue;
                    }

                    global::Ixsalin.Core.DebugReporter.WriteMessage(string.Format("Device Is Camera {0}", i));

                    Camera.Log.LogStart("Detected Camera", string.Format(CultureInfo.CurrentCulture, "Index {0}, HSC {1}", i, true));

                    // A device index already held in SharedResources.ConnectedCameras is skipped,
                    // so the dialog doesn't open a second connection to it.
                    bool connected = false;
                    foreach (SharedResources.ConnectedCamera connCamInfo in SharedResources.ConnectedCameras.Values)
                    {
                        if (connCamInfo.CameraId == i)
                        {
                            Camera.Log.LogFinish(" in ConnectedCameras");
                            connected = true;
                            global::Ixsalin.Core.DebugReporter.WriteMessage( string.Format("Camera Found!") );
                            break;
                        }
                    }
                    if (connected) continue;

                    string serial;
                    if (global::Ixsalin.Core.ArtemisDLL.Direct.DeviceSerial(i, out serial))
                    {
                        Camera.Log.LogContinue(", UsbSerial {0}", serial);
                        // A serial of ten zeros is skipped and logged as already connected.
                        if (serial.ToString() == "0000000000")
                        {
                            Camera.Log.LogFinish(", already connected");
                            continue;
                        }
                        var camInfo = LoadCameraSetup(serial.ToString());
                        // camInfo is a fresh object from LoadCameraSetup, so whether it counts as
                        // already listed depends on how ArtCamera defines equality.
                        if (!cameras.Contains(camInfo))
                        {
                            // ConnectedCameras is also checked by serial key, so a camera
                            // connected under some other index is skipped as well.
                            if (SharedResources.ConnectedCameras.ContainsKey(serial.ToString()))
                            {
                                Camera.Log.LogContinue(" already connected");
                            }
                            else
                            {
                                camInfo.Id = i;
                                var handle = global::Ixsalin.Core.ArtemisDLL.Direct.Connect(i);
                                // Connect is retried once when the first call returns a zero
                                // handle; if both calls fail, the camera isn't listed.
                                if (handle == IntPtr.Zero) handle = global::Ixsalin.Core.ArtemisDLL.Direct.Connect(i);
                                if (handle != IntPtr.Zero)
                                {
                                    camInfo.CameraHandle = handle;
                                    global::ArtemisDLL.NET.ArtemisPropertiesWrapper propertiesWrapper;
                                    // Connects only long enough to read the description used as
                                    // the display name, then disconnects.
                                    global::Ixsalin.Core.ArtemisDLL.Direct.Properties(handle, out propertiesWrapper);
                                    Camera.Log.LogContinue(string.Format(CultureInfo.CurrentCulture, ",  properties {0}", ArtemisPropertyStringHelper.Create(propertiesWrapper)));
                                    camInfo.Name = propertiesWrapper.Description;
                                    // Column-repair capability and setting are stored on the entry
                                    // for cmboCameraType_SelectedIndexChanged to show.
                                    camInfo.CanCorrectColumns = global::Ixsalin.Core.ArtemisDLLWrapper.GetColumnRepairCanFixColumns( handle );
                                    camInfo.CorrectColumns = global::Ixsalin.Core.ArtemisDLLWrapper.GetColumnRepairFixColumns( handle );
                                    global::Ixsalin.Core.ArtemisDLL.Direct.Disconnect(handle);

                                    cameras.Add(camInfo);
                                }
                            }
                        }
                        Camera.Log.LogFinish("");
                        continue;
                    }

                    Camera.Log.LogFinish(", does not exist");
                }
            }

            // Combo items are built from the list in order, keeping the index alignment every
            // handler relies on; each item reads Name (serial).
            cmboCameraType.Items.Clear();
            foreach (var cam in cameras)
            {
                cmboCameraType.Items.Add(string.Format("{0} ({1})", cam.Name, cam.UsbSerial));
            }

            string usbId;
            using (var profile = new Profile("Camera", true))
            {
                try
                {
                    // Any failure reading the saved default serial falls back to an empty string.
                    usbId = profile.GetValue(Camera.DriverId, "UsbSerial", "", "");
                }
                catch
                {
                    usbId = "";
                }
            }

            // A probe object carrying only the saved serial is looked up with IndexOf, so the
            // match depends on ArtCamera's equality.
            var selectedCamera = new ArtCamera { UsbSerial = usbId };
            var selectedCameraIndex = cameras.IndexOf(selectedCamera);

            // Without a match the combo stays unselected and OK stays disabled, since only
            // cmboCameraType_SelectedIndexChanged enables it.
            if (selectedCameraIndex < 0) return;

            // Setting SelectedIndex raises SelectedIndexChanged, which fills the controls and
            // enables OK before the lines below set priority and colour again.
            cmboCameraType.SelectedIndex = selectedCameraIndex;

            chkHighPriority.Checked = cameras[selectedCameraIndex].HighPriority;
            checkBoxColourCamera.Checked = cameras[selectedCameraIndex].IsColour;

            // The Bayer offset boxes accept only 0 or 1 in the designer range, and their panel is
            // shown only for a colour camera.
            if (checkBoxColourCamera.Checked)
            {
                panelBayerOffsets.Visible = true;
                numericUpDownBayerOffsetX.Value = cameras[selectedCameraIndex].BayerOffsetX;
                numericUpDownBayerOffsetY.Value = cameras[selectedCameraIndex].BayerOffsetY;
            }
            else
            {
                panelBayerOffsets.Visible = false;
            }

            Camera.Log.LogMessage("Selected Camera", string.Format(CultureInfo.CurrentCulture, "Index {0}, Is colour {1}", selectedCameraIndex, cameras[selectedCameraIndex].IsColour));
        }

        /// <summary>
        /// Shows the connected panel, enables only the controls the camera supports, loads the
        /// current cooler and setpoint values, and starts temperature polling when cooling is
        /// available.
        /// </summary>
        private void LoadConnectedDialog()
        {
            Camera.Log.LogMessage("LoadConnectedDialog", AscomCamera.Description);

            inInit = true;

            panelConnectedDialog.Left = 0;
            panelConnectedDialog.Visible = true;
            panelSelectDialog.Visible = false;
            panelBayerOffsets.Visible = false;

            cmdOK.Visible = false;
            cmdCancel.Visible = false;
            cmdClose.Visible = true;
            checkBoxColourCamera.Visible = false;
            checkBoxTraceOn.Checked = Camera.Log.Enabled;

            labelCameraName.Text = AscomCamera.Description;

            // The preview box is usable only when the camera supports fast readout; its handler
            // writes FastReadout directly.
            checkBoxPreviewMode.Enabled = AscomCamera.CanFastReadout;

            var sb = new StringBuilder();
            sb.AppendFormat("CanFastReadout {0}", AscomCamera.CanFastReadout);

            lblCoolerPower.Enabled = labelCoolerPower.Enabled = AscomCamera.CanGetCoolerPower;
            sb.AppendFormat(", CanGetCoolerPower {0}", AscomCamera.CanGetCoolerPower);
            sb.AppendFormat(", CanSetCCDTemperature {0}", AscomCamera.CanSetCCDTemperature);
            if (AscomCamera.CanSetCCDTemperature)
            {
                chkCoolerOn.Enabled = true;
                chkCoolerOn.Checked = AscomCamera.CoolerOn;

                lblCCDTemp.Enabled = true;
                labelCCDTemperature.Enabled = true;
                // The designer limits the setpoint box to -40 to 40; the camera's current setpoint
                // is loaded here while inInit suppresses the write-back.
                numericUpDownSetCCDTemperature.Value = (decimal)AscomCamera.SetCCDTemperature;
                numericUpDownSetCCDTemperature.Enabled = true;
                sb.AppendFormat(", SetCCDTemperature {0:F1}", AscomCamera.SetCCDTemperature);

                // The timer is created only once and ticks every 1000 ms, on this form's thread.
                if ( coolerTimer == null )
                {
                    coolerTimer = new System.Timers.Timer
                    {
                        SynchronizingObject = this,
                        Interval = 1000,
                        Enabled = true
                    };
                    coolerTimer.Elapsed += CoolerTimerElapsed;
                }
            }
            else
            {
                chkCoolerOn.Enabled = false;
                lblCCDTemp.Enabled = false;
                labelCCDTemperature.Enabled = false;
                numericUpDownSetCCDTemperature.Enabled = false;
            }

            Camera.Log.LogMessage("LoadConnectedDialog", sb.ToString() + ", done");
            inInit = false;
        }

        /// <summary>
        /// On each tick, does nothing while disconnected. Otherwise it shows cooler power with no
        /// decimals (45.6 becomes 46) and, when at least one temperature sensor exists, the
        /// temperature with one decimal (-10.04 becomes -10.0).
        /// </summary>
        private void CoolerTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (!AscomCamera.Connected) return;

            if (AscomCamera.CanGetCoolerPower)
            {
                lblCoolerPower.Text = AscomCamera.CoolerPower.ToString("F0", CultureInfo.CurrentCulture);
            }

            if (AscomCamera.numTemperatureSensors >= 1)
                lblCCDTemp.Text = AscomCamera.CCDTemperature.ToString("F1", CultureInfo.CurrentCulture);
        }

        private void chkCoolerOn_CheckedChanged(object sender, EventArgs e)
        {
            if (!AscomCamera.Connected)     // in case user had dialog open while something else trashed camera
                return;
            if (!AscomCamera.CanSetCCDTemperature)  // Camera does not support cooling
                return;
            if (inInit)                 // While we're initialising values, don't call the camera.
                return;
            AscomCamera.CoolerOn = chkCoolerOn.Checked;
        }

        private void numericUpDownSetCCDTemperature_ValueChanged(object sender, EventArgs e)
        {
            if (!AscomCamera.Connected)
                return;
            if (!AscomCamera.CanSetCCDTemperature)  // Camera does not support cooling
                return;
            if (inInit)                     // While we're initialising values, don't call the camera.
                return;
            AscomCamera.SetCCDTemperature = (double) numericUpDownSetCCDTemperature.Value;
        }


        /// <summary>
        /// Guarded only by inInit; LoadConnectedDialog disables this box when the camera lacks fast
        /// readout.
        /// </summary>
        private void checkBoxPreviewMode_CheckedChanged(object sender, EventArgs e)
        {
            if (inInit)
                return;
            AscomCamera.FastReadout = checkBoxPreviewMode.Checked;
        }

        /// <summary>
        /// Stops the polling timer first, then stores the setpoint formatted with the current
        /// culture, so the saved text uses that culture's decimal separator.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)    // Close button event handler, quite literally!
        {
            if ( coolerTimer != null )
            {
                coolerTimer.Enabled = false;
                coolerTimer.Elapsed -= CoolerTimerElapsed;
                coolerTimer.Dispose();
            }

            if (AscomCamera.Connected && AscomCamera.CanSetCCDTemperature)
            {
                using (var profile = new Profile("Camera", true))
                {
                    // Save last CCD temperature set anyway, even when equal to the camera default.
                    profile.WriteValue(Camera.DriverId, "TargetCcdTemperature", AscomCamera.SetCCDTemperature.ToString(CultureInfo.CurrentCulture));
                }
            }
            Dispose();
        }

        /// <summary>
        /// Loads the selected camera's stored settings and sensor options into the controls. Each
        /// assignment raises the matching change handler, which writes the same value back to that
        /// camera's options.
        /// </summary>
        private void cmboCameraType_SelectedIndexChanged( object sender, EventArgs e )
        {
            var selectedCameraIndex = cmboCameraType.SelectedIndex;

            checkBoxColourCamera.Checked = cameras[selectedCameraIndex].IsColour;
            chkHighPriority.Checked = cameras[selectedCameraIndex].HighPriority;
            numericUpDownBayerOffsetX.Value = cameras[selectedCameraIndex].BayerOffsetX;
            numericUpDownBayerOffsetY.Value = cameras[selectedCameraIndex].BayerOffsetY;
            checkBoxCorrectColumns.Visible = cameras[selectedCameraIndex].CanCorrectColumns;
            checkBoxCorrectColumns.Checked = cameras[selectedCameraIndex].CorrectColumns;

            var camera = cameras[selectedCameraIndex];

            var camOptions = camera.CameraSpecificOptions;

            var presetOption = camOptions.IxsalinHorizonGOPresetMode;
            var hasPresetOptions = presetOption.HasOption.Value;
            this.presetLabel.Visible = hasPresetOptions;
            this.presetCombo.Visible = hasPresetOptions;
            if( hasPresetOptions )
            {
                this.presetCombo.SelectedItem = presetOption.Value;
            }

            var gainRange = camOptions.IxsalinHorizonCustomGain;
            if( gainRange.HasRange.Value )
            {
                // Minimum and Maximum are set before Value because NumericUpDown rejects a value
                // outside its current range, and the designer range is only 0 to 1.
                gainUpDown.Minimum = gainRange.Min.Value;
                gainUpDown.Maximum = gainRange.Max.Value;
                gainUpDown.Value = gainRange.Value;
            }

            var offsetRange = camOptions.IxsalinHorizonCustomOffset;
            if( offsetRange.HasRange.Value )
            {
                offsetUpDown.Minimum = offsetRange.Min.Value;
                offsetUpDown.Maximum = offsetRange.Max.Value;
                offsetUpDown.Value = offsetRange.Value;
            }

            var padOption = camOptions.IxsalinHorizonPadData;
            // The pad and even-illumination boxes keep their previous state when the camera lacks
            // the option; AssertIxsalinHorizonOptionsVisibility then hides them.
            if( padOption.HasOption.Value ) padDataCheckBox.Checked = padOption.Value;

            var evenIlluminationOption = camOptions.IxsalinHorizonEvenIllumination;
            if( evenIlluminationOption.HasOption.Value ) evenIlluminationCheckBox.Checked = evenIlluminationOption.Value;

            // Called here as well because the preset handler, which also calls it, runs only when
            // the preset selection actually changes.
            AssertIxsalinHorizonOptionsVisibility();
            // OK is disabled in the designer and becomes usable only once a camera is chosen.
            cmdOK.Enabled = true;
        }

        private void checkBoxColourCamera_CheckedChanged( object sender, EventArgs e )
        {
            // Only hides or shows the offsets; the colour flag and offsets are copied to the
            // camera only by SaveSetup.
            panelBayerOffsets.Visible = checkBoxColourCamera.Checked;
        }

        private void checkBoxTraceOn_CheckedChanged( object sender, EventArgs e )
        {
            // Applies tracing immediately; Cancel doesn't undo it, and only OK writes it to the
            // profile.
            Camera.Log.Enabled = checkBoxTraceOn.Checked;
        }

        /// <summary>
        /// Opens the help PDF from the directory holding the driver assembly; any failure is shown
        /// with the full exception text.
        /// </summary>
        void buttonHelp_Click( object sender, EventArgs e )
        {
            try
            {
                var assemblyPath = Assembly.GetExecutingAssembly().Location;
                var assemblyDir = Path.GetDirectoryName( assemblyPath );

                Process.Start( Path.Combine( assemblyDir, "ASCOM.Ixsalin.Camera.pdf" ) );
            }
            catch( Exception ex )
            {
                MessageBox.Show( "Failed to show help file ASCOM.Ixsalin.Camera.pdf, error: " + ex );
            }
        }
    }
}
