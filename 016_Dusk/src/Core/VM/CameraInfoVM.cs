/*
 * Turns the live state of a main and a guide camera into display strings. For each camera the
 * constructor subscribes to five of its observable values: connection, name, status, cooler
 * presence and sensor temperature. Each notification rebuilds one text and writes it into a string
 * handler, and each handler is paired with the public property that exposes it. The two halves
 * repeat the same wiring and share no state.
 */
namespace Dusk.Core.VM
{
    using Ixsalin.Core;
    using Ixsalin.Core.VM;
    using Ixsalin.Image;

    public class CameraInfoVM : VMBaseCore
    {
        /// <summary>
        /// Backing handlers for the main camera's five display strings; only the private setters
        /// below write them, and those setters are called only from the listeners registered in the
        /// constructor.
        /// </summary>
        private SmartHandler<string> mainCameraInfoConnected;
        private SmartHandler<string> mainCameraInfoName;
        private SmartHandler<string> mainCameraInfoStatus;
        private SmartHandler<string> mainCameraInfoCoolerConnected;
        private SmartHandler<string> mainCameraInfoCoolerTemp;

        private SmartHandler<string> guideCameraInfoConnected;
        private SmartHandler<string> guideCameraInfoName;
        private SmartHandler<string> guideCameraInfoStatus;
        private SmartHandler<string> guideCameraInfoCoolerConnected;
        private SmartHandler<string> guideCameraInfoCoolerTemp;

        /// <summary>
        /// Hold the camera objects themselves; the public camera properties read and replace their
        /// values.
        /// </summary>
        private SmartHandler<ICamera2> mainCamera;
        private SmartHandler<ICamera2> guideCamera;

        /// <summary>
        /// The constructor reads each camera's Connection, Name, Status and CoolingControl members
        /// straight away to register its listeners.
        /// </summary>
        public CameraInfoVM(ICamera2 mainCamera, ICamera2 guideCamera)
            : base(null)
        {
            #region Main Camera
            this.mainCamera = new SmartHandler<ICamera2>(mainCamera);
            this.mainCameraInfoConnected = new SmartHandler<string>();
            this.mainCameraInfoName = new SmartHandler<string>();
            this.mainCameraInfoStatus = new SmartHandler<string>();
            this.mainCameraInfoCoolerConnected = new SmartHandler<string>();
            this.mainCameraInfoCoolerTemp = new SmartHandler<string>();

            // The subscription is made on the handler of the camera held at construction, while
            // the lambda reads back through MainCamera each time it runs. Example: IsConnected
            // true gives "Connected" and false gives "Not Connected".
            AddListen(this.MainCamera.Connection.IsConnected, () => this.MainCameraInfoConnected = this.MainCamera.Connection.IsConnected.Value ? "Connected" : "Not Connected", true);
            AddListen(this.MainCamera.Name, () => this.MainCameraInfoName = "Name: " + this.MainCamera.Name.Value, true);
            // The status enum's name is passed through Tools.RemoveCamelCase and given a "Status:
            // " prefix.
            AddListen(this.MainCamera.Status, () => this.MainCameraInfoStatus = "Status: " + Tools.RemoveCamelCase(this.MainCamera.Status.Value.ToString()), true);
            AddListen(this.MainCamera.CoolingControl.HasCooling, () => this.MainCameraInfoCoolerConnected = this.MainCamera.CoolingControl.HasCooling.Value ? "Cooler Connected" : "No Cooler", true);
            // The temperature is shown with its plain ToString, and no unit or rounding is added
            // here.
            AddListen(this.MainCamera.CoolingControl.Temperature, () => this.MainCameraInfoCoolerTemp = "Sensor Temp: " + this.MainCamera.CoolingControl.Temperature.Value.ToString(), true);

            // Pairs each backing handler with the property expression that exposes it, so a text
            // written by the listeners above is tied to the property the view uses.
            AddFireChange(this.mainCameraInfoConnected, () => this.MainCameraInfoConnected);
            AddFireChange(this.mainCameraInfoName, () => this.MainCameraInfoName);
            AddFireChange(this.mainCameraInfoStatus, () => this.MainCameraInfoStatus);
            AddFireChange(this.mainCameraInfoCoolerConnected, () => this.MainCameraInfoCoolerConnected);
            AddFireChange(this.mainCameraInfoCoolerTemp, () => this.MainCameraInfoCoolerTemp);
            #endregion

            #region Guide Camera

            // Same wiring as the main camera, against the guide camera and its own five handlers.
            this.guideCamera = new SmartHandler<ICamera2>(guideCamera);
            this.guideCameraInfoConnected = new SmartHandler<string>();
            this.guideCameraInfoName = new SmartHandler<string>();
            this.guideCameraInfoStatus = new SmartHandler<string>();
            this.guideCameraInfoCoolerConnected = new SmartHandler<string>();
            this.guideCameraInfoCoolerTemp = new SmartHandler<string>();

            AddListen(this.GuideCamera.Connection.IsConnected, () => this.GuideCameraInfoConnected = this.GuideCamera.Connection.IsConnected.Value ? "Connected" : "Not Connected", true);
            AddListen(this.GuideCamera.Name, () => this.GuideCameraInfoName = "Name: " + this.GuideCamera.Name.Value, true);
            AddListen(this.GuideCamera.Status, () => this.GuideCameraInfoStatus = "Status: " + Tools.RemoveCamelCase(this.GuideCamera.Status.Value.ToString()), true);
            AddListen(this.GuideCamera.CoolingControl.HasCooling, () => this.GuideCameraInfoCoolerConnected = this.GuideCamera.CoolingControl.HasCooling.Value ? "Cooler Connected" : "No Cooler", true);
            AddListen(this.GuideCamera.CoolingControl.Temperature, () => this.GuideCameraInfoCoolerTemp = "Sensor Temp: " + this.GuideCamera.CoolingControl.Temperature.Value.ToString(), true);

            AddFireChange(this.guideCameraInfoConnected, () => this.GuideCameraInfoConnected);
            AddFireChange(this.guideCameraInfoName, () => this.GuideCameraInfoName);
            AddFireChange(this.guideCameraInfoStatus, () => this.GuideCameraInfoStatus);
            AddFireChange(this.guideCameraInfoCoolerConnected, () => this.GuideCameraInfoCoolerConnected);
            AddFireChange(this.guideCameraInfoCoolerTemp, () => this.GuideCameraInfoCoolerTemp);
            #endregion
        }

        #region Main/Guide Camera

        public ICamera2 MainCamera
        {
            get { return this.mainCamera.Value; }
            set { this.mainCamera.Value = value; }
        }

        public string MainCameraInfoConnected
        {
            // Returns the handler where a string is expected, which compiles only through an
            // implicit conversion from SmartHandler<string> to string.
            get { return this.mainCameraInfoConnected;}
            // Private, so the text is written only by the camera listeners.
            private set { this.mainCameraInfoConnected.Value = value;}
        }

        public string MainCameraInfoName
        {
            get { return this.mainCameraInfoName; }
            private set { this.mainCameraInfoName.Value = value; }
        }

        public string MainCameraInfoStatus
        {
            get { return this.mainCameraInfoStatus; }
            private set { this.mainCameraInfoStatus.Value = value; }
        }

        public string MainCameraInfoCoolerConnected
        {
            get { return this.mainCameraInfoCoolerConnected; }
            private set { this.mainCameraInfoCoolerConnected.Value = value; }
        }

        public string MainCameraInfoCoolerTemp
        {
            get { return this.mainCameraInfoCoolerTemp; }
            private set { this.mainCameraInfoCoolerTemp.Value = value; }
        }

        public ICamera2 GuideCamera
        {
            get { return this.guideCamera.Value; }
            set { this.guideCamera.Value = value; }
        }

        public string GuideCameraInfoConnected
        {
            get { return this.guideCameraInfoConnected; }
            private set { this.guideCameraInfoConnected.Value = value; }
        }

        public string GuideCameraInfoName
        {
            get { return this.guideCameraInfoName; }
            private set { this.guideCameraInfoName.Value = value; }
        }

        public string GuideCameraInfoStatus
        {
            get { return this.guideCameraInfoStatus; }
            private set { this.guideCameraInfoStatus.Value = value; }
        }

        public string GuideCameraInfoCoolerConnected
        {
            get { return this.guideCameraInfoCoolerConnected; }
            private set { this.guideCameraInfoCoolerConnected.Value = value; }
        }

        public string GuideCameraInfoCoolerTemp
        {
            get { return this.guideCameraInfoCoolerTemp; }
            private set { this.guideCameraInfoCoolerTemp.Value = value; }
        }

        #endregion
    }
}
