namespace Ixsalin.Core
{
    using System;

    /// <summary>
    /// Temperature control for a camera proxy.
    /// </summary>
    public class ArtemisDLLTemperatureControlProxy : IArtemisDLLTemperatureControlProxyEditor, IArtemisDLLTemperatureControlProxy
    {
        /// <summary>
        /// Camera id.
        /// </summary>
        private int cameraID;

        /// <summary>
        /// server caller.
        /// </summary>
        private IArtemisDLLServerCaller serverCaller;

        /// <summary>
        /// sensor temperatures.
        /// </summary>
        private SimpleArray<int> sensorTemps;

        /// <summary>
        /// cooler flags.
        /// </summary>
        private int coolerFlags;

        /// <summary>
        /// level of cooler.
        /// </summary>
        private int coolerLevel;

        /// <summary>
        /// minimum cooler level.
        /// </summary>
        private int minCoolerLevel;

        /// <summary>
        /// Maximum cooler level.
        /// </summary>
        private int maxCoolerLevel;

        /// <summary>
        /// The point at which to set the cooling.
        /// </summary>
        private int setPoint;

        /// <summary>
        /// sensor information result
        /// </summary>
        private ArtemisError sensorInfoResult;

        /// <summary>
        /// Cooling information result.
        /// </summary>
        private ArtemisError coolingInfoResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLTemperatureControlProxy"/> class.
        /// </summary>
        /// <param name="cameraID">The camera ID.</param>
        /// <param name="serverCaller">The server caller.</param>
        public ArtemisDLLTemperatureControlProxy(int cameraID, IArtemisDLLServerCaller serverCaller)
        {
            this.id = ArtemisDLLTemperatureControlProxy.Counter = ArtemisDLLTemperatureControlProxy.Counter + 1;
            this.cameraID = cameraID;
            this.serverCaller = serverCaller;
            this.sensorTemps = new SimpleArray<int>();
            this.coolerFlags = -1;
            this.minCoolerLevel = 0;
            this.maxCoolerLevel = 0;
            this.setPoint = 0;
            this.sensorInfoResult = ArtemisError.OperationFailed;
            this.coolingInfoResult = ArtemisError.OperationFailed;
        }

        /// <summary>
        /// Sets the cooling.
        /// </summary>
        /// <param name="setpoint">The setpoint in centigrade.</param>
        public ArtemisError SetCooling(int setpoint)
        {
            IxsalinMessage<int, int> sendMessage = new IxsalinMessage<int, int>(1, ArtemisDLLMessageID.SetCooling, this.cameraID, setpoint);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            int flags;
            ArtemisError err = IxsalinMessageHelper.MultiRead<ArtemisError, int>(received, out flags);
            this.UpdateCoolingFlags(flags);

            return err;
        }

        /// <summary>
        /// Sets the fast cooling.
        /// </summary>
        /// <param name="setpoint">The setpoint, in increments of 1 for each level supported by the camera.</param>
        public ArtemisError SetFastCooling(int setpoint)
        {
            IxsalinMessage<int, int> sendMessage = new IxsalinMessage<int, int>(1, ArtemisDLLMessageID.SetFastCooling, this.cameraID, setpoint);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            int flags;
            ArtemisError err = IxsalinMessageHelper.MultiRead<ArtemisError, int>(received, out flags);
            this.UpdateCoolingFlags(flags);

            return err;
        }

        /// <summary>
        /// Sets the cooling power.
        /// </summary>
        /// <param name="setpoint">The setpoint.</param>
        public ArtemisError SetCoolingPower(int setpoint)
        {
            IxsalinMessage<int, int> sendMessage = new IxsalinMessage<int, int>(1, ArtemisDLLMessageID.SetCoolingPower, this.cameraID, setpoint);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            int flags;
            ArtemisError err = IxsalinMessageHelper.MultiRead<ArtemisError, int>(received, out flags);
            this.UpdateCoolingFlags(flags);

            return err;
        }

        /// <summary>
        /// warm up the sensor
        /// </summary>
        public ArtemisError WarmUp()
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.CoolerWarmUp, this.cameraID);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            int flags;
            ArtemisError err = IxsalinMessageHelper.MultiRead<ArtemisError, int>(received, out flags);
            this.UpdateCoolingFlags(flags);

            return err;
        }

        /// <summary>
        /// Gets the window heater power.
        /// </summary>
        /// <param name="windowHeaterPower">The window heater power.</param>
        public ArtemisError GetWindowHeaterPower(out int windowHeaterPower)
        {
            IxsalinMessage<int> sendMessage = new IxsalinMessage<int>(1, ArtemisDLLMessageID.GetWindowHeaterPower, this.cameraID);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                windowHeaterPower = 0;
                return ArtemisError.OperationFailed;
            }

            return IxsalinMessageHelper.MultiRead<ArtemisError, int>(received, out windowHeaterPower);
        }

        /// <summary>
        /// Sets the window heater power.
        /// </summary>
        /// <param name="windowHeaterPower">The window heater power.</param>
        public ArtemisError SetWindowHeaterPower(int windowHeaterPower)
        {
            IxsalinMessage<int, int> sendMessage = new IxsalinMessage<int, int>(1, ArtemisDLLMessageID.SetWindowHeaterPower, this.cameraID, windowHeaterPower);
            IIxsalinMessage received = this.serverCaller.WaitForResponse(sendMessage);
            if (received == null)
            {
                return ArtemisError.OperationFailed;
            }

            return IxsalinMessageHelper.MultiRead<ArtemisError>(received);
        }

        /// <summary>
        /// Convert temperature sensor reading to physical temperature in degrees Centigrade
        /// </summary>
        /// <param name="sensor">The sensor index.</param>
        /// <param name="temp">The temp.</param>
        public ArtemisError SensorInfo(int sensor, out int temp)
        {
            this.serverCaller.Cycle();
            if (this.sensorInfoResult != ArtemisError.OK)
            {
                temp = 0;
                return this.sensorInfoResult;
            }

            if (sensor < 0 || sensor >= this.sensorTemps.Count)
            {
                temp = 0;
                return ArtemisError.InvalidParameters;
            }

            temp = this.sensorTemps[sensor];
            return this.sensorInfoResult;
        }

        /// <summary>
        /// current cooler settings
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="level">The level.</param>
        /// <param name="minlvl">The minlvl.</param>
        /// <param name="maxlvl">The maxlvl.</param>
        /// <param name="setpoint">The setpoint.</param>
        public ArtemisError CoolingInfo(out int flags, out int level, out int minlvl, out int maxlvl, out int setpoint)
        {
            this.serverCaller.Cycle();
            if (this.coolingInfoResult != ArtemisError.OK)
            {
                flags = 0;
                level = 0;
                minlvl = 0;
                maxlvl = 0;
                setpoint = 0;
                return this.coolingInfoResult;
            }

            flags = this.coolerFlags;
            level = this.coolerLevel;
            minlvl = this.minCoolerLevel;
            maxlvl = this.maxCoolerLevel;
            setpoint = this.setPoint;

            return this.coolingInfoResult;
        }

        /// <summary>
        /// Updates the sensor info.
        /// </summary>
        /// <param name="nSensor">The n sensor.</param>
        /// <param name="temps">The temps.</param>
        /// <param name="sensorError">The sensor error.</param>
        public void UpdateSensorInfo(int nSensor, int[] temps, ArtemisError sensorError)
        {
            this.sensorTemps.Clear();
            for (int i = 0; i < nSensor; i++)
            {
                this.sensorTemps.Add(temps[i], true);
            }

            this.sensorInfoResult = sensorError;
        }

        /// <summary>
        /// Updates the cooler flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        public void UpdateCoolingFlags(int flags)
        {
            this.coolerFlags = flags;
        }

        /// <summary>
        /// Updates the cooling info.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <param name="level">The level.</param>
        /// <param name="minlvl">The minlvl.</param>
        /// <param name="maxlvl">The maxlvl.</param>
        /// <param name="setpoint">The setpoint.</param>
        /// <param name="coolingError">The cooling error.</param>
        public void UpdateCoolingInfo(int flags, int level, int minlvl, int maxlvl, int setpoint, ArtemisError coolingError)
        {
            this.coolerFlags = flags;
            this.coolerLevel = level;
            this.minCoolerLevel = minlvl;
            this.maxCoolerLevel = maxlvl;
            this.setPoint = setpoint;
            this.coolingInfoResult = coolingError;
        }

        private int id;
        private static int Counter;
    }
}
