using System;
using System.Collections;
using ASCOM.DeviceInterface;
using NotImplementedException = ASCOM.NotImplementedException;

namespace CameraDriver.Core.Model
{
    /// <summary>
    /// Empty ASCOM camera
    /// </summary>
    public class ASCOMCameraEmpty : IASCOMCamera
    {
        private static IASCOMCamera app = new ASCOMCameraEmpty();
        /// <summary>
        /// Gets the application.
        /// </summary>
        /// <value>The application.</value>
        public static IASCOMCamera App
        {
            get
            {
                return app;
            }
        }

        #region IASCOMCamera Members

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
        }

        /// <summary>
        /// Aborts the exposure.
        /// </summary>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public void AbortExposure()
        {
            throw new NotImplementedException("Empty Camera");
        }

        /// <summary>
        /// Gets the X offset of the Bayer matrix, as defined in <see cref="SensorType"/>.
        /// </summary>
        /// <value>The bayer X offset.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short BayerOffsetX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the Y offset of the Bayer matrix, as defined in <see cref="SensorType"/>.
        /// </summary>
        /// <value>The bayer Y offset.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short BayerOffsetY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the bin X.
        /// </summary>
        /// <value>The bin X.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short BinX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the bin Y.
        /// </summary>
        /// <value>The bin Y.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short BinY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the current CCD temperature. Temperature are in Celcius [°C]
        /// </summary>
        /// <value>The CCD temperature.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double CCDTemperature
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the state of the camera.
        /// </summary>
        /// <value>The state of the camera.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public CameraStates CameraState
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the width (in pixels) of the camera dector.
        /// </summary>
        /// <value>The size of the camera X.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public int CameraXSize
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the hieght (in pixels) of the camera sensor.
        /// </summary>
        /// <value>The size of the camera Y.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public int CameraYSize
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can abort an exposure.
        /// </summary>
        /// <value><c>true</c> if this instance can abort exposure; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanAbortExposure
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is asymmetric bin.
        /// </summary>
        /// <value><c>true</c> if this instance is asymmetric bin; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanAsymmetricBin
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can fast readout.
        /// </summary>
        /// <value><c>true</c> if this instance can fast readout; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanFastReadout
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can get cooler power.
        /// </summary>
        /// <value><c>true</c> if this instance can get cooler power; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanGetCoolerPower
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can pulse guide.
        /// </summary>
        /// <value><c>true</c> if this instance can pulse guide; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanPulseGuide
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can set CCD temperature.
        /// </summary>
        /// <value><c>true</c> if this instance can set CCD temperature; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanSetCCDTemperature
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can stop exposure.
        /// </summary>
        /// <value><c>true</c> if this instance can stop exposure; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CanStopExposure
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [cooler on].
        /// </summary>
        /// <value><c>true</c> if [cooler on]; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool CoolerOn
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the cooler power.
        /// </summary>
        /// <value>The cooler power.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double CoolerPower
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the electrons per ADU.
        /// </summary>
        /// <value>The electrons per ADU.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double ElectronsPerADU
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the exposure maximum duration.
        /// </summary>
        /// <value>The exposure maximum.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double ExposureMax
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the exposure minumum duration.
        /// </summary>
        /// <value>The exposure minumum.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double ExposureMin
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the exposure duration resolution.
        /// </summary>
        /// <value>The exposure resolution.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double ExposureResolution
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fast readout].
        /// </summary>
        /// <value><c>true</c> if [fast readout]; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool FastReadout
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the full well capacity.
        /// </summary>
        /// <value>The full well capacity.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double FullWellCapacity
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the gain.
        /// </summary>
        /// <value>The gain.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short Gain
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the gain maximum.
        /// </summary>
        /// <value>The gain max.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short GainMax
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the gain minimum.
        /// </summary>
        /// <value>The gain min.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public short GainMin
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the gains list.
        /// </summary>
        /// <value>The gains.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public ArrayList Gains
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has shutter.
        /// </summary>
        /// <value><c>true</c> if this instance has shutter; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool HasShutter
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the temperature of the heatsink (ambiant).
        /// </summary>
        /// <value>The heat sink temperature.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double HeatSinkTemperature
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the image array.
        /// </summary>
        /// <value>The image array.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public object ImageArray
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the image array variant.
        /// </summary>
        /// <value>The image array variant.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public object ImageArrayVariant
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ASCOMCameraEmpty"/> is image ready.
        /// </summary>
        /// <value><c>true</c> if image ready; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool ImageReady
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pulse guiding.
        /// </summary>
        /// <value><c>true</c> if this instance is pulse guiding; otherwise, <c>false</c>.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public bool IsPulseGuiding
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the duration of the last exposure.
        /// </summary>
        /// <value>The duration of the last exposure.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public double LastExposureDuration
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the last exposure start time.
        /// </summary>
        /// <value>The last exposure start time.</value>
        /// <exception cref="NotImplementedException">If not supported..</exception>
        public string LastExposureStartTime
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the max ADU.
        /// </summary>
        /// <value>The max ADU.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int MaxADU
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the max bin X.
        /// </summary>
        /// <value>The max bin X.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public short MaxBinX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the max bin Y.
        /// </summary>
        /// <value>The max bin Y.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public short MaxBinY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the number of pixel in X result exposure will be.
        /// </summary>
        /// <value>The num X.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int NumX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the number of pixel in Y result exposure will be.
        /// </summary>
        /// <value>The num Y.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int NumY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the percent completed.
        /// </summary>
        /// <value>The percent completed.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public short PercentCompleted
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the size of the pixel X.
        /// </summary>
        /// <value>The size of the pixel X.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public double PixelSizeX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the size of the pixel Y.
        /// </summary>
        /// <value>The size of the pixel Y.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public double PixelSizeY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Pulses the guide.
        /// </summary>
        /// <param name="Direction">The direction.</param>
        /// <param name="Duration">The duration.</param>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public void PulseGuide(GuideDirections Direction, int Duration)
        {
            throw new NotImplementedException("Empty Camera");
        }

        /// <summary>
        /// Gets or sets the readout mode.
        /// </summary>
        /// <value>The readout mode.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public short ReadoutMode
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the readout modes.
        /// </summary>
        /// <value>The readout modes.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public ArrayList ReadoutModes
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the name of the sensor.
        /// </summary>
        /// <value>The name of the sensor.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public string SensorName
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the type of the sensor.
        /// </summary>
        /// <value>The type of the sensor.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public SensorType SensorType
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the set CCD temperature.
        /// </summary>
        /// <value>The set CCD temperature.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public double SetCCDTemperature
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Starts the exposure.
        /// </summary>
        /// <param name="Duration">The duration (in seconds).</param>
        /// <param name="Light">if set to <c>true</c> [light].</param>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public void StartExposure(double Duration, bool Light)
        {
            throw new NotImplementedException("Empty Camera");
        }

        /// <summary>
        /// Gets or sets the start X.
        /// </summary>
        /// <value>The start X.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int StartX
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets or sets the start Y.
        /// </summary>
        /// <value>The start Y.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int StartY
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Stops the exposure.
        /// </summary>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public void StopExposure()
        {
            throw new NotImplementedException("Empty Camera");
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int Offset
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
            set
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the offset maximum.
        /// </summary>
        /// <value>The offset max.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int OffsetMax
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the offset minimum.
        /// </summary>
        /// <value>The offset min.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public int OffsetMin
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        /// <summary>
        /// Gets the list of offsets.
        /// </summary>
        /// <value>The offsets.</value>
        /// <exception cref="NotImplementedException">If not supported.</exception>
        public ArrayList Offsets
        {
            get
            {
                throw new NotImplementedException("Empty Camera");
            }
        }

        public double SubExposureDuration
        {
            get
            {
                throw new System.NotImplementedException("Empty Camera");
            }
            set
            {
                throw new System.NotImplementedException("Empty Camera");
            }
        }


        #endregion
    }
}
