/*
 * Holds a camera's shared state as a set of observable handlers. The constructor gives each one a
 * default value, and callers reach them through read-only or settable interfaces. Derived classes
 * update the protected handlers as the device reports state. They install camera-specific options
 * through SetCameraSpecificOptions and call FireImageGenerated to pass each finished image to
 * ImageGenerated subscribers. The image pixel list and the external trigger come from outside
 * through setters. GetExposureTimes builds its own fixed ladder of values and does not read the
 * exposureTime range.
 */
using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    public class Camera2Base : BaseTimeListener
    {
        /// <summary>
        /// Static, so one value is shared by every camera instance; nothing in this class assigns
        /// it.
        /// </summary>
        public static BinningRange BinningRange;

        protected DeviceConnection deviceConnection;
        protected SmartHandler<CameraStatus> status;
        protected SmartHandler<CameraExposureMode> exposureMode;
        protected SmartHandler<DateTime> exposureStartTime;
        protected SmartHandler<DateTime> exposureEndTime;
        protected SmartHandler<int> downloadPercent;
        protected ThreadSafeSmartHandler<double> fastModeFPS;
        protected ThreadSafeSmartHandler<int> fastDroppedFrames;
        protected SmartHandler<string> name;
        protected SmartHandler<string> serialNumber;
        protected SmartHandler<int> protocol;
        protected SmartHandler<int> nPixelsX;
        protected SmartHandler<int> nPixelsY;
        protected SmartHandler<double> pixelMicronsX;
        protected SmartHandler<double> pixelMicronsY;
        protected SmartHandler<int> ccdFlags;
        protected SmartHandler<int> cameraflags;
        protected SmartHandler<string> description;
        protected SmartHandler<string> manufacturer;
        protected SmartHandler<CameraColourType> colourType;
        protected SmartHandler<int> bayerOffsetX;
        protected SmartHandler<int> bayerOffsetY;
        protected SmartHandler<ArtemisCameraFamily> cameraFamily;
        protected SmartHandler<ArtemisSensorName> sensorName;
        protected SmartRangeTimeSpan exposureTime;
        protected SmartHandler<BinningMode> binningMode;
        protected SmartRangeIntHolder xBin;
        protected SmartRangeIntHolder yBin;
        protected Subframe subframe;
        protected SmartHandler<CameraColourMode> colourMode;
        /// <summary>
        /// Subscribers receive each image passed to FireImageGenerated.
        /// </summary>
        protected SmartFunction<IRawImage> imageGenerated;
        /// <summary>
        /// Created and owned here, unlike imagePixelList, which is supplied from outside.
        /// </summary>
        protected IPixelListEditor cameraPixelList;
        /// <summary>
        /// Stays null until SetImagePixelList is called.
        /// </summary>
        protected IPixelListEditor imagePixelList;
        /// <summary>
        /// Stays null until SetImageTrigger is called.
        /// </summary>
        protected IImageTrigger externalTrigger;
        /// <summary>
        /// Private, so derived classes can replace it only through SetCameraSpecificOptions.
        /// </summary>
        private ICameraSpecificOptions cameraSpecificOptions;
        protected SmartHandler<ushort?> filter;
        protected SmartHandler<double?> setTemp;
        protected SmartHandler<double?> ccdTemp;
        protected SmartHandler<bool> handlesSet;

        protected Camera2Base(ITimingHelper timing)
            : base(timing)
        {
            // The connection object is given OnConnect and OnDisconnect as its callbacks; both
            // bodies are empty in this class.
            this.deviceConnection = new DeviceConnection(
                OnConnect,
                OnDisconnect);
            this.status = new SmartHandler<CameraStatus>(CameraStatus.NotConnected);
            this.exposureMode = new SmartHandler<CameraExposureMode>(CameraExposureMode.SingleImage);
            // The range is built from the default value list first, and its current value is then
            // set to one second.
            this.exposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
            this.exposureTime.Value.Value = TimeSpan.FromSeconds(1.0);
            this.exposureStartTime = new SmartHandler<DateTime>(DateTime.MinValue);
            // The end is set one second after DateTime.MinValue, so end minus start is already 1 s
            // before any exposure. This keeps the divisor in ExposurePercent non-zero.
            this.exposureEndTime = new SmartHandler<DateTime>(this.exposureStartTime.Value.AddSeconds(1.0));
            this.downloadPercent = new SmartHandler<int>(0);
            // Only these two frame-rate handlers are thread-safe variants, and they take the
            // timing helper instead of a start value.
            this.fastModeFPS = new ThreadSafeSmartHandler<double>(timing);
            this.fastDroppedFrames = new ThreadSafeSmartHandler<int>(timing);
            this.imageGenerated = new SmartFunction<IRawImage>();
            this.cameraPixelList = new PixelList();
            this.name = new SmartHandler<string>(string.Empty);
            this.serialNumber = new SmartHandler<string>(string.Empty);
            this.protocol = new SmartHandler<int>(0);
            this.nPixelsX = new SmartHandler<int>(0);
            this.nPixelsY = new SmartHandler<int>(0);
            this.pixelMicronsX = new SmartHandler<double>(0);
            this.pixelMicronsY = new SmartHandler<double>(0);
            this.ccdFlags = new SmartHandler<int>(0);
            this.cameraflags = new SmartHandler<int>(0);
            this.description = new SmartHandler<string>(string.Empty);
            this.manufacturer = new SmartHandler<string>(string.Empty);
            this.colourType = new SmartHandler<CameraColourType>(CameraColourType.Unknown);
            this.bayerOffsetX = new SmartHandler<int>(0);
            this.bayerOffsetY = new SmartHandler<int>(0);
            // These two use the parameterless constructor, so they start at the enum's default
            // rather than an explicit value.
            this.cameraFamily = new SmartHandler<ArtemisCameraFamily>();
            this.sensorName = new SmartHandler<ArtemisSensorName>();
            this.binningMode = new SmartHandler<BinningMode>(Ixsalin.Image.BinningMode.Normal);
            this.xBin = new SmartRangeIntHolder();
            this.yBin = new SmartRangeIntHolder();
            this.subframe = new Subframe();
            this.colourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
            // Starts at the empty options object rather than unassigned, so Gain and Offset can be
            // read before a derived class supplies real options.
            this.cameraSpecificOptions = CameraSpecificOptionsEmpty.Empty;
            // Filter and the two temperatures start as null, meaning no value has been reported
            // yet.
            this.filter = new SmartHandler<ushort?>(default(ushort?));
            this.setTemp = new SmartHandler<double?>(default(double?));
            this.ccdTemp = new SmartHandler<double?>(default(double?));
            this.handlesSet = new SmartHandler<bool>(false);

        }

        private void OnConnect()
        {
        }

        protected virtual void DoConnect()
        {
        }

        private void OnDisconnect()
        {
        }

        protected virtual void DoDisconnect()
        {
        }

        /// <summary>
        /// Gain and Offset read this field on every access, so later reads return the new object's
        /// handlers. Anyone subscribed to the old handlers stays attached to them.
        /// </summary>
        protected void SetCameraSpecificOptions(ICameraSpecificOptions cameraSpecificOptions)
        {
            this.cameraSpecificOptions = cameraSpecificOptions;
        }

        /// <summary>
        /// Builds a new list on every call, with 67 values in ascending order. Seven fixed values
        /// run from 0.001 to 1.0. Each loop that follows adds a fixed step to the running total and
        /// appends the result.
        /// </summary>
        public IArray<double> GetExposureTimes()
        {
            SimpleArray<double> exposureTimes = new SimpleArray<double>();
            exposureTimes.Add(0.001);
            exposureTimes.Add(0.005);
            exposureTimes.Add(0.01);
            exposureTimes.Add(0.05);
            exposureTimes.Add(0.1);
            exposureTimes.Add(0.5);
            exposureTimes.Add(1.0);
            double expTime = 1.0;
            // 18 steps of 0.5 give 1.5 up to 10.0. These additions are exact in binary floating
            // point, so no rounding drift builds up.
            for (int i = 0; i < 18; i++)
            {
                expTime += 0.5;
                exposureTimes.Add(expTime);
            }
            // 10 steps of 1.0 give 11 up to 20.
            for (int i = 0; i < 10; i++)
            {
                expTime += 1.0;
                exposureTimes.Add(expTime);
            }
            // 6 steps of 5.0 give 25 up to 50.
            for (int i = 0; i < 6; i++)
            {
                expTime += 5.0;
                exposureTimes.Add(expTime);
            }
            // 7 steps of 10.0 give 60 up to 120.
            for (int i = 0; i < 7; i++)
            {
                expTime += 10.0;
                exposureTimes.Add(expTime);
            }
            // 9 steps of 20.0 give 140 up to 300.
            for (int i = 0; i < 9; i++)
            {
                expTime += 20.0;
                exposureTimes.Add(expTime);
            }
            // 10 steps of 30.0 give 330 up to 600, the last value.
            for (int i = 0; i < 10; i++)
            {
                expTime += 30.0;
                exposureTimes.Add(expTime);
            }

            return exposureTimes;
        }

        public void SetImagePixelList(IPixelListEditor pixels)
        {
            this.imagePixelList = pixels;
        }

        public void SetImageTrigger(IImageTrigger trigger)
        {
            this.externalTrigger = trigger;
        }

        /// <summary>
        /// Runs the ImageGenerated update through App.TimeAction under the FireImageGenerated
        /// performance section. Subscriber handling therefore runs inside that timed section.
        /// </summary>
        protected void FireImageGenerated(IRawImage image)
        {
            App.TimeAction(IxsalinImagePerformanceSections.FireImageGenerated, () => this.imageGenerated.FireUpdated(image));
        }

        public IDeviceConnection Connection
        {
            get { return this.deviceConnection; }
        }

        public ISmartHandler<CameraStatus> Status
        {
            get { return this.status; }
        }

        public ISmartHandler<DateTime> ExposureStartTime
        {
            get { return this.exposureStartTime; }
        }

        public ISmartHandler<DateTime> ExposureEndTime
        {
            get { return this.exposureEndTime; }
        }

        public ISmartHandler<int> DownloadPercent
        {
            get { return this.downloadPercent; }
        }

        public ISmartHandler<double> FastModeFPS
        {
            get { return this.fastModeFPS; }
        }
        public ISmartHandler<int> FastDroppedFrames
        {
            get { return this.fastDroppedFrames; }
        }

        public ISmartHandler<string> Name
        {
            get { return this.name; }
        }

        public ISmartHandler<string> SerialNumber
        {
            get { return this.serialNumber; }
        }

        public ISmartHandler<int> Protocol
        {
            get { return this.protocol; }
        }

        public ISmartHandler<int> NmrPixelsX
        {
            get { return this.nPixelsX; }
        }

        public ISmartHandler<int> NmrPixelsY
        {
            get { return this.nPixelsY; }
        }

        public ISmartHandler<double> PixelMicronsX
        {
            get { return this.pixelMicronsX; }
        }

        public ISmartHandler<double> PixelMicronsY
        {
            get { return this.pixelMicronsY; }
        }

        public ISmartHandler<int> CCDFlags
        {
            get { return this.ccdFlags; }
        }

        public ISmartHandler<int> Cameraflags
        {
            get { return this.cameraflags; }
        }

        public ISmartHandler<string> Description
        {
            get { return this.description; }
        }

        public ISmartHandler<string> Manufacturer
        {
            get { return this.manufacturer; }
        }

        public ISmartHandler<CameraColourType> ColourType
        {
            get { return this.colourType; }
        }

        public ISmartHandler<int> BayerOffsetX
        {
            get { return this.bayerOffsetX; }
        }

        public ISmartHandler<int> BayerOffsetY
        {
            get { return this.bayerOffsetY; }
        }

        public ISmartHandler<ArtemisCameraFamily> CameraFamily
        {
            get { return this.cameraFamily; }
        }

        public ISmartHandler<ArtemisSensorName> SensorName
        {
            get { return this.sensorName; }
        }

        /// <summary>
        /// ExposureMode, BinningMode, ColourMode, Filter, SetTemp and CCDTemp are exposed as
        /// settable handlers; the other handler properties are read-only to callers.
        /// </summary>
        public ISetableSmartHandler<CameraExposureMode> ExposureMode
        {
            get { return this.exposureMode; }
        }

        public ISmartRangeTimeSpan ExposureTime
        {
            get { return this.exposureTime; }
        }
    
        public ISetableSmartHandler<BinningMode> BinningMode
        {
            get { return this.binningMode; }
        }

        public ISmartRangeInt XBin
        {
            get { return this.xBin; }
        }

        public ISmartRangeInt YBin
        {
            get { return this.yBin; }
        }

        public ISubframe Subframe
        {
            get { return this.subframe; }
        }

        public ISetableSmartHandler<CameraColourMode> ColourMode
        {
            get { return this.colourMode; }
        }

        /// <summary>
        /// Reads through the current options object, not a stored handler, so the result follows
        /// SetCameraSpecificOptions.
        /// </summary>
        public ISmartHandler<ushort?> Gain
        {
            get { return this.cameraSpecificOptions.Gain; }
        }

        public ISmartHandler<ushort?> Offset
        {
            get { return this.cameraSpecificOptions.Offset; }
        }

        public ISetableSmartHandler<ushort?> Filter
        {
            get { return this.filter; }
        }

        public ISetableSmartHandler<double?> SetTemp
        {
            get { return this.setTemp; }
        }

        public ISetableSmartHandler<double?> CCDTemp
        {
            get { return this.ccdTemp; }
        }

        public ISmartHandler<bool> HandlesSet
        {
            get { return this.handlesSet; }
        }

        public ISmartFunction<IRawImage> ImageGenerated
        {
            get { return this.imageGenerated; }
        }

        public override string ToString()
        {
            // Returns the name handler's value, which is an empty string until a derived class
            // sets it.
            return this.Name.Value;
        }
    }
}
