using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ASCOM;
using ASCOM.Astrometry;
using ASCOM.Astrometry.AstroUtils;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;
using System.IO;
using System.Reflection;
using System.Globalization;
using CameraDriver.Core.Model;

namespace ASCOM.IxsalinCameras
{
    //
    // Your driver's DeviceID is ASCOM.BrireRia.Camera
    //
    // The Guid attribute sets the CLSID for ASCOM.BrireRia.Camera
    // The ClassInterface/None attribute prevents an empty interface called
    // _IxsalinCameras from being created and used as the [default] interface
    //
    /// <summary>
    /// ASCOM Camera Driver for IxsalinCameras.
    /// </summary>
    [Guid("5eba6433-fa24-4f61-b3af-f14bcec8d9cb")]
    [ProgId("ASCOM.BrireRia.Camera")]
    [ServedClassName("Ixsalin Cameras 4")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Camera : ReferenceCountedObjectBase, ICameraV3
    {

        #region Class level declarations

        static internal string traceStateProfileName = "Trace Level";
        static internal string traceStateDefault = "false";

        static internal string selectedCameraName = "Name"; //this is the camera model
        static internal string selectedCameraSerial = "FilterWheel"; //this is the camera serial
        static internal string selectedCameraIsPreview = "IsPreview";
        static internal string showCameraSettings = "ShowCameraSettings";

        private string progID = "ASCOM.BrireRia.Camera";
        private string servedClassName = "Ixsalin Cameras 4";
        private CameraChooser cameraChooser;
        private Boolean connectedState;

        private Util utilities;
        private AstroUtils astroUtilities;

        internal static TraceLogger tl;

        private static int instanceCount;

        #endregion
        public Camera()
        {
            System.Threading.Interlocked.Increment(ref instanceCount);
            tl = new TraceLogger("", "IxsalinCameras");
            var regPath = Path.Combine("ASCOM.IxsalinCameras", progID);
            cameraChooser = new CameraChooser(regPath, SharedResources.DLL, tl);

            ReadProfile(); // Read device configuration from the ASCOM Profile store

            tl.LogMessage("Camera", "Starting initialisation");

            connectedState = false; // Initialise connected to false
            utilities = new Util(); //Initialise util object
            astroUtilities = new AstroUtils(); // Initialise astro utilities object

            tl.LogMessage("Camera", "Completed initialisation");
        }

        //
        // PUBLIC COM INTERFACE ICameraV3 IMPLEMENTATION
        //

        #region Common properties and methods.

        /// <summary>
        /// Shows the controller's dialog
        /// </summary>
        public void SetupDialog()
        {
            if (IsConnected)
                MessageBox.Show("Already connected, just press OK");

            var res = cameraChooser.Choose(true);
            if (res == true)
            {
                WriteProfile();
            }
        }

        public ArrayList SupportedActions
        {
            get
            {
                tl.LogMessage("SupportedActions Get", "Returning empty arraylist");
                return new ArrayList();
            }
        }

        public string Action(string actionName, string actionParameters)
        {
            LogMessage("", "Action {0}, parameters {1} not implemented", actionName, actionParameters);
            throw new ASCOM.ActionNotImplementedException("Action " + actionName + " is not implemented by this driver");
        }

        public void CommandBlind(string command, bool raw)
        {
            CheckConnected("CommandBlind");
            CommandString(command, raw);
            throw new MethodNotImplementedException("CommandBlind");

        }

        public bool CommandBool(string command, bool raw)
        {
            CheckConnected("CommandBool");
            CommandString(command, raw);
            throw new MethodNotImplementedException("CommandBool");
        }

        public string CommandString(string command, bool raw)
        {
            CheckConnected("CommandString");
            throw new MethodNotImplementedException("CommandString");
        }

        public void Dispose()
        {
            if (IsConnected)
            {
                cameraChooser.Disconnect();
                connectedState = false;
            }
            // Clean up the tracelogger and util objects
            if (System.Threading.Interlocked.Decrement(ref instanceCount) == 0)
            {
                tl.Enabled = false;
                tl.Dispose();
                tl = null;
            }
            utilities.Dispose();
            utilities = null;
            astroUtilities.Dispose();
            astroUtilities = null;
        }

        public bool Connected
        {
            get
            {
                LogMessage("Connected", "Get {0}", IsConnected);
                return IsConnected;
            }
            set
            {
                LogMessage("Connected", "Set {0}", value);
                if (value == IsConnected)
                    return;

                if (value)
                {
                    connectedState = cameraChooser.Connect();
                    if (!connectedState)
                    {
                        throw new ASCOM.NotConnectedException("The camera failed to connect");
                    }
                }
                else
                {
                    cameraChooser.Disconnect();
                    connectedState = false;
                }
            }
        }

        public string Description
        {
            get
            {
                tl.LogMessage("Description Get", servedClassName);
                return servedClassName;
            }
        }

        public string DriverInfo
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverInfo = "Information about the driver itself. Version: " + String.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.Major, version.Minor);
                tl.LogMessage("DriverInfo Get", driverInfo);
                return driverInfo;
            }
        }

        public string DriverVersion
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string driverVersion = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.Major, version.Minor);
                tl.LogMessage("DriverVersion Get", driverVersion);
                return driverVersion;
            }
        }

        public short InterfaceVersion
        {
            // set by the driver wizard
            get
            {
                LogMessage("InterfaceVersion Get", "3");
                return Convert.ToInt16("3");
            }
        }

        public string Name
        {
            get
            {
                string name = "Ixsalin Camera Driver";
                tl.LogMessage("Name Get", name);
                return name;
            }
        }

        #endregion
        
        #region ICamera Implementation

        /// <summary>
        /// Aborts the current exposure, if any, and returns the camera to Idle state.
        /// </summary>
        public void AbortExposure()
        {
            cameraChooser.Camera.AbortExposure();
        }
        /// <summary>
        /// Returns the X offset of the Bayer Matrix, as defined in CameraXSize.
        /// </summary>
        public short BayerOffsetX
        {
            get
            {
                if (this.SensorType == SensorType.Monochrome)
                    throw new PropertyNotImplementedException();

                return cameraChooser.Camera.BayerOffsetX;
            }
        }
        /// <summary>
        /// Returns the Y offset of the Bayer Matrix, as defined in CameraYSize.
        /// </summary>
        public short BayerOffsetY
        {
            get
            {
                if (this.SensorType == SensorType.Monochrome)
                    throw new PropertyNotImplementedException();

                return cameraChooser.Camera.BayerOffsetY;
            }
        }
        /// <summary>
        /// Sets or Returns the X binning factor.
        /// </summary>
        public short BinX
        {
            get
            {
                return cameraChooser.Camera.BinX;
            }
            set
            {
                if (value > cameraChooser.Camera.MaxBinX || value < 1)
                    throw new InvalidValueException();

                cameraChooser.Camera.BinX = value;
            }
        }
        /// <summary>
        /// Sets or Returns the Y binning factor.
        /// </summary>
        public short BinY
        {
            get
            {
                return cameraChooser.Camera.BinY;
            }
            set
            {
                if (value > cameraChooser.Camera.MaxBinY || value < 1)
                    throw new InvalidValueException();

                cameraChooser.Camera.BinY = value;
            }
        }
        /// <summary>
        /// Returns the current sensor temperature, in degrees Celsius.
        /// </summary>
        public double CCDTemperature
        {
            get
            {
                return cameraChooser.Camera.CCDTemperature;
            }
        }
        /// <summary>
        /// Returns the current camera state.
        /// </summary>
        public CameraStates CameraState
        {
            get
            {
                return cameraChooser.Camera.CameraState;
            }
        }
        /// <summary>
        /// Returns the width of the CCD sensor, in pixels.
        /// </summary>
        public int CameraXSize
        {
            get
            {
                return cameraChooser.Camera.CameraXSize;
            }
        }
        /// <summary>
        /// Returns the height of the CCD sensor, in pixels.
        /// </summary>
        public int CameraYSize
        {
            get
            {
                return cameraChooser.Camera.CameraYSize;
            }
        }
        /// <summary>
        /// Returns a flag showing whether this camera supports aborting exposures.
        /// </summary>
        public bool CanAbortExposure
        {
            get
            {
                return cameraChooser.Camera.CanAbortExposure;
            }
        }
        /// <summary>
        /// Returns a flag indicating whether this camera supports asymmetric binning.
        /// </summary>
        public bool CanAsymmetricBin
        {
            get
            {
                return cameraChooser.Camera.CanAsymmetricBin;
            }
        }
        /// <summary>
        /// Indicates whether the camera has a fast readout mode.
        /// </summary>
        public bool CanFastReadout
        {
            get
            {
                return cameraChooser.Camera.CanFastReadout;
            }
        }
        /// <summary>
        /// Returns a flag indicating whether this camera can measure its cooler power.
        /// </summary>
        public bool CanGetCoolerPower
        {
            get
            {
                return cameraChooser.Camera.CanGetCoolerPower;
            }
        }
        /// <summary>
        /// Indicates whether the camera can pulse guide.
        /// </summary>
        public bool CanPulseGuide
        {
            get
            {
                return cameraChooser.Camera.CanPulseGuide;
            }
        }
        /// <summary>
        /// Indicates whether the camera supports setting the CCD temperature.
        /// </summary>
        public bool CanSetCCDTemperature
        {
            get
            {
                return cameraChooser.Camera.CanSetCCDTemperature;
            }
        }
        /// <summary>
        /// Returns a flag indicating whether this camera supports stopping exposures.
        /// </summary>
        public bool CanStopExposure
        {
            get
            {
                return cameraChooser.Camera.CanStopExposure;
            }
        }
        /// <summary>
        /// Turns on and off the camera cooler.
        /// </summary>
        public bool CoolerOn
        {
            get
            {
                return cameraChooser.Camera.CoolerOn;
            }
            set
            {
                cameraChooser.Camera.CoolerOn = value;
            }
        }
        /// <summary>
        /// Returns the present cooler power level, in percent.
        /// </summary>
        public double CoolerPower
        {
            get
            {
                return cameraChooser.Camera.CoolerPower;
            }
        }
        /// <summary>
        /// Returns the gain of the camera, in photoelectrons per A/D unit.
        /// </summary>
        public double ElectronsPerADU
        {
            get
            {
                return cameraChooser.Camera.ElectronsPerADU;
            }
        }
        /// <summary>
        /// Returns the maximum exposure time supported by StartExposure.
        /// </summary>
        public double ExposureMax
        {
            get
            {
                return cameraChooser.Camera.ExposureMax;
            }
        }
        /// <summary>
        /// Returns the minimium exposure time supported by StartExposure
        /// </summary>
        public double ExposureMin
        {
            get
            {
                return cameraChooser.Camera.ExposureMin;
            }
        }
        /// <summary>
        /// Returns the smallest increment in exposure time supproted by StartExposure.
        /// </summary>
        public double ExposureResolution
        {
            get
            {
                return cameraChooser.Camera.ExposureResolution;
            }
        }
        /// <summary>
        /// Sets whether fast readout mode is enabled, or returns whether it is.
        /// </summary>
        public bool FastReadout
        {
            get
            {
                return cameraChooser.Camera.FastReadout;
            }
            set
            {
                cameraChooser.Camera.FastReadout = value;
            }
        }
        /// <summary>
        /// Reports the full well capacity of the camera, in electrons.
        /// </summary>
        public double FullWellCapacity
        {
            get
            {
                return cameraChooser.Camera.FullWellCapacity;
            }
        }
        /// <summary>
        /// font-weight: normal; font-size: 8pt; Sets or Returns the camera gain to the closest supported value.
        /// <p style="font-weight: normal; font-size: 8pt">Setting the Gain property sets the gain to the closest available value. Reading the Gain property returns the camera's gain setting.</p>
        /// <p style="font-weight: normal; font-size: 8pt">Cameras that have defined gain modes typically set the
        /// <b>
        /// GainMax</b>,
        /// <b>
        /// GainMin</b> and
        /// <b>
        /// Gains</b>
        /// parameters; converters and unity-gain cameras generally do not.</p>
        /// <p style="font-weight: normal; font-size: 8pt">Note that Unity Gain could be a synonym for zero gain.</p>
        /// <p style="font-weight: normal; font-size: 8pt">Drivers should define and return appropriate gain names for each gain value where possible. This is particularly important when selecting Unity gain camera mode that can otherwise be difficult to identify. If a name is not known for a gain value, please return the gain value, in a string format.</p>
        /// </summary>
        public short Gain
        {
            get
            {
                return cameraChooser.Camera.Gain;
            }
            set
            {
                if (value < GainMin)
                    throw new InvalidValueException();

                if (value > GainMax)
                    throw new InvalidValueException();

                cameraChooser.Camera.Gain = value;
            }
        }
        /// <summary>
        /// Maximum value of Gain.
        /// </summary>
        public short GainMax
        {
            get
            {
                return cameraChooser.Camera.GainMax;
            }
        }
        /// <summary>
        /// Minimum value of Gain.
        /// </summary>
        public short GainMin
        {
            get
            {
                return cameraChooser.Camera.GainMin;
            }
        }
        /// <summary>
        /// List of Gain names supported by the camera
        /// </summary>
        public ArrayList Gains
        {
            get
            {
                return cameraChooser.Camera.Gains;
            }
        }
        /// <summary>
        /// Indicates whether the camera has a mechanical shutter.
        /// </summary>
        public bool HasShutter
        {
            get
            {
                return cameraChooser.Camera.HasShutter;
            }
        }
        /// <summary>
        /// Returns the current heat sink temperature, in degrees Celsius.
        /// </summary>
        public double HeatSinkTemperature
        {
            get
            {
                return cameraChooser.Camera.HeatSinkTemperature;
            }
        }
        /// <summary>
        /// Returns a safearray of integers of size NumX * NumY containing the pixel values from the last exposure. This call can return either a 16-bit integer (VarType = 2) or a 32-bit integer (VarType = 3) array.
        /// </summary>
        public object ImageArray
        {
            get
            {
                if (!this.ImageReady)
                    throw new ASCOM.InvalidOperationException();

                return cameraChooser.Camera.ImageArray;
            }
        }
        /// <summary>
        /// Returns a variant safearray of integers of size NumX * NumY and type VT_ARRAY | VT_VARIANT. The safearray contains the pixel values from the last exposure in an array of VarType Variants.
        /// <para style="font-weight:bold">These are the same as the values returned through the ImageArray method and can be used in environments that don't support the integer (ie 4 byte signed integers) VarType returned by ImageArray.</para>
        /// </summary>
        public object ImageArrayVariant
        {
            get
            {
                return cameraChooser.Camera.ImageArrayVariant;
            }
        }
        /// <summary>
        /// Indicates whether the image is ready to be downloaded.
        /// </summary>
        public bool ImageReady
        {
            get
            {
                return cameraChooser.Camera.ImageReady;
            }
        }
        /// <summary>
        /// Indicates that the camera is pulse guiding.
        /// </summary>
        public bool IsPulseGuiding
        {
            get
            {
                return cameraChooser.Camera.IsPulseGuiding;
            }
        }
        /// <summary>
        /// Returns the duration of the last exposure in seconds.
        /// </summary>
        public double LastExposureDuration
        {
            get
            {
                if (cameraChooser.Camera.LastExposureDuration == 0.0)
                    throw new ASCOM.InvalidOperationException();

                return cameraChooser.Camera.LastExposureDuration;
            }
        }
        /// <summary>
        /// Returns the start time of the last exposure in FITS standard format.
        /// </summary>
        public string LastExposureStartTime
        {
            get
            {
                return cameraChooser.Camera.LastExposureStartTime;
            }
        }
        /// <summary>
        /// Reports the maximum ADU value the camera can produce.
        /// </summary>
        public int MaxADU
        {
            get
            {
                return cameraChooser.Camera.MaxADU;
            }
        }
        /// <summary>
        /// Returns the maximum allowed binning for the X camera axis
        /// </summary>
        public short MaxBinX
        {
            get
            {
                return cameraChooser.Camera.MaxBinX;
            }
        }
        /// <summary>
        /// Returns the maximum allowed binning for the Y camera axis
        /// </summary>
        public short MaxBinY
        {
            get
            {
                return cameraChooser.Camera.MaxBinY;
            }
        }
        /// <summary>
        /// Returns or sets the current subframe width.
        /// </summary>
        public int NumX
        {
            get
            {
                return cameraChooser.Camera.NumX;
            }
            set
            {
                cameraChooser.Camera.NumX = value;
            }
        }
        /// <summary>
        /// Returns or sets the current subframe height.
        /// </summary>
        public int NumY
        {
            get
            {
                return cameraChooser.Camera.NumY;
            }
            set
            {
                cameraChooser.Camera.NumY = value;
            }
        }
        /// <summary>
        /// Returns the progress of the current exposure, as a percentage completed.
        /// </summary>
        public short PercentCompleted
        {
            get
            {
                return cameraChooser.Camera.PercentCompleted;
            }
        }
        /// <summary>
        /// Returns the width of the CCD chip pixels in microns.
        /// </summary>
        public double PixelSizeX
        {
            get
            {
                return cameraChooser.Camera.PixelSizeX;
            }
        }
        /// <summary>
        /// Returns the Height of the CCD chip pixels in microns.
        /// </summary>
        public double PixelSizeY
        {
            get
            {
                return cameraChooser.Camera.PixelSizeY;
            }
        }
        /// <summary>
        /// Activates the Camera's mount control sytem to instruct the mount to move in a particular direction for a given period of time.
        /// </summary>
        public void PulseGuide(GuideDirections Direction, int Duration)
        {
            cameraChooser.Camera.PulseGuide(Direction, Duration);
        }
        /// <summary>
        /// Sets or returns the camera's readout mode as an index into the array ReadoutModes.
        /// </summary>
        public short ReadoutMode
        {
            get
            {
                return cameraChooser.Camera.ReadoutMode;
            }
            set
            {
                cameraChooser.Camera.ReadoutMode = value;
            }
        }
        /// <summary>
        /// List of available readout modes.
        /// </summary>
        public ArrayList ReadoutModes
        {
            get
            {
                return cameraChooser.Camera.ReadoutModes;
            }
        }
        /// <summary>
        /// Returns the name of the sensor used in the camera.
        /// </summary>
        public string SensorName
        {
            get
            {
                return cameraChooser.Camera.SensorName;
            }
        }
        /// <summary>
        /// Indicates the color of pixels in the image array.
        /// </summary>
        public SensorType SensorType
        {
            get
            {
                return cameraChooser.Camera.SensorType;
            }
        }
        /// <summary>
        /// Sets or returns the desired camera CCD temperature in degrees Celsius.
        /// </summary>
        public double SetCCDTemperature
        {
            get
            {
                return cameraChooser.Camera.SetCCDTemperature;
            }
            set
            {
                cameraChooser.Camera.SetCCDTemperature = value;
            }
        }
        /// <summary>
        /// Starts an exposure.
        /// </summary>
        public void StartExposure(double Duration, bool Light)
        {
            cameraChooser.Camera.StartExposure(Duration, Light);
        }
        /// <summary>
        /// Sets or Returns the subframe X axis start position in binned pixels.
        /// </summary>
        public int StartX
        {
            get
            {
                return cameraChooser.Camera.StartX;
            }
            set
            {
                cameraChooser.Camera.StartX = value;
            }
        }
        /// <summary>
        /// Sets or Returns the subframe Y axis start position in binned pixels.
        /// </summary>
        public int StartY
        {
            get
            {
                return cameraChooser.Camera.StartY;
            }
            set
            {
                cameraChooser.Camera.StartY = value;
            }
        }
        /// <summary>
        /// Stops the current exposure, if any.
        /// </summary>
        public void StopExposure()
        {
            cameraChooser.Camera.StopExposure();
        }

        /// <summary>
        /// Sets or returns the camera's offset value.
        /// </summary>
        public int Offset
        {
            get
            {
                return cameraChooser.Camera.Offset;
            }

            set
            {
                cameraChooser.Camera.Offset = value;
            }
        }

        /// <summary>
        /// Minimum value of Offset.
        /// </summary>
        public int OffsetMin
        {
            get
            {
                return cameraChooser.Camera.OffsetMin;
            }
        }

        /// <summary>
        /// Maximum value of Offset.
        /// </summary>
        public int OffsetMax
        {
            get
            {
                return cameraChooser.Camera.OffsetMax;
            }
        }

        /// <summary>
        /// List of Offset names supported by the camera
        /// </summary>
        public ArrayList Offsets
        {
            get
            {
                return cameraChooser.Camera.Offsets;
            }
        }

        /// <summary>
        /// Sets or returns the split of an exposure into multiples.
        /// </summary>
        public double SubExposureDuration
        {
            get
            {
                return cameraChooser.Camera.SubExposureDuration;
            }
            set
            {
                cameraChooser.Camera.SubExposureDuration = value;
            }
        }

        #endregion

        #region Private properties and methods

        private bool IsConnected
        {
            get
            {
                return connectedState;
            }
        }

        /// <summary>
        /// Use this function to throw an exception if we aren't connected to the hardware
        /// </summary>
        /// <param name="message"></param>
        private void CheckConnected(string message)
        {
            if (!IsConnected)
            {
                throw new ASCOM.NotConnectedException(message);
            }
        }

        /// <summary>
        /// Read the device configuration from the ASCOM Profile store
        /// </summary>
        internal void ReadProfile()
        {
            using (Profile driverProfile = new Profile())
            {
                driverProfile.DeviceType = "Camera";

                tl.Enabled = Convert.ToBoolean(driverProfile.GetValue(progID, traceStateProfileName, string.Empty, traceStateDefault));
                cameraChooser.CameraName = driverProfile.GetValue(progID, selectedCameraName, string.Empty, String.Empty);
                cameraChooser.CameraSerial = driverProfile.GetValue(progID, selectedCameraSerial, string.Empty, String.Empty);
                cameraChooser.IsPreview = Convert.ToBoolean(driverProfile.GetValue(progID, selectedCameraIsPreview, string.Empty, "false"));
                cameraChooser.ShowCameraSettings = Convert.ToBoolean(driverProfile.GetValue(progID, showCameraSettings, string.Empty, "false"));
            }
        }

        /// <summary>
        /// Write the device configuration to the  ASCOM  Profile store
        /// </summary>
        internal void WriteProfile()
        {
            using (Profile driverProfile = new Profile())
            {
                driverProfile.DeviceType = "Camera";
                driverProfile.WriteValue(progID, traceStateProfileName, tl.Enabled.ToString());
                driverProfile.WriteValue(progID, selectedCameraName, cameraChooser.CameraName);
                driverProfile.WriteValue(progID, selectedCameraSerial, cameraChooser.CameraSerial);
                driverProfile.WriteValue(progID, selectedCameraIsPreview, cameraChooser.IsPreview.ToString());
                driverProfile.WriteValue(progID, showCameraSettings, cameraChooser.ShowCameraSettings.ToString());
            }
        }

        /// <summary>
        /// Log helper function that takes formatted strings and arguments
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="message"></param>
        /// <param name="args"></param>
        internal static void LogMessage(string identifier, string message, params object[] args)
        {
            var msg = string.Format(message, args);
            tl.LogMessage(identifier, msg);
        }
        #endregion
    }
}
