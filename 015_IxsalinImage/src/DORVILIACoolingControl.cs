/*
 * Wraps a camera cooler, reached through IQSIDLL and a uint handle, as observable handlers that
 * the UI binds to. SetHandle connects or clears the camera and reads its capabilities. Cycle runs
 * on a repeating timer and after each command, polling cooler state, CCD temperature and power
 * into the handlers. DoStartCooling and DoWarmUp send commands through OnOffSwitch, and a
 * set-point change is pushed to the camera only while it is cooling. Every call into the camera is
 * skipped while the handle is 0.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;
using System;
using System.Windows.Forms;

namespace Ixsalin.Image
{
    public class DORVILIACoolingControl : BaseTimeListener, ICoolingControl
    {
        /// <summary>
        /// Camera handle; 0 means no camera is connected, and Cycle then returns at once.
        /// </summary>
        private uint handle;
        private IQSIDLL dll;

        SmartHandler<bool> hasCooling;
        SmartHandler<bool> powerBased;
        SmartHandler<ArtemisCoolingStatus> status;
        SmartHandler<double> temperature;
        SmartHandler<double> power;
        SmartHandler<double> delta;
        SmartRangeInt setPoint;

        /// <summary>
        /// Reference temperature for Delta. It starts at -100 and is raised to the current
        /// temperature when cooling or warm-up starts, if that is higher.
        /// </summary>
        double startTemp;

        public ISmartRangeDouble PID_P { get; } = new SmartRangeDoubleEmpty();
        public ISmartRangeDouble PID_I { get; } = new SmartRangeDoubleEmpty();
        public ISmartRangeDouble PID_D { get; } = new SmartRangeDoubleEmpty();
        public ISmartRangeInt PwrToSend { get; } = new SmartRangeIntEmpty();

        bool canGetCoolerPower;
        /// <summary>
        /// Filled by dll.WarmingUp in each Cycle. DoWarmUp also sets it, so a second warm-up
        /// request is ignored until the next poll reports the real state.
        /// </summary>
        bool warmingUp;

        public DORVILIACoolingControl(ITimingHelper timing, IQSIDLL dll)
            : base(timing)
        {
            this.dll = dll;
            hasCooling = new SmartHandler<bool>(false);
            powerBased = new SmartHandler<bool>(false);
            status = new SmartHandler<ArtemisCoolingStatus>(ArtemisCoolingStatus.Unknown);
            temperature = new SmartHandler<double>(0);
            power = new SmartHandler<double>(0);
            delta = new SmartHandler<double>(0);
            setPoint = SmartRangeInt.CreateLinear(-40, 20, 0, 1);
            startTemp = -100;

            // Start Cooling is enabled only while status is Off.
            SmartAction startCooling = new SmartAction(DoStartCooling, new SmartBoolHandler<ArtemisCoolingStatus>(status, ArtemisCoolingStatus.Off));
            SmartAction warmUp = new SmartAction(DoWarmUp);
            // The toggle's boolean is true whenever status is anything other than Cooling.
            SmartBoolHandler<ArtemisCoolingStatus> isCooling = new SmartBoolHandler<ArtemisCoolingStatus>(status, s => (status.Value != ArtemisCoolingStatus.Cooling));

            OnOffSwitch = new SmartToggle(
                startCooling,
                "Start Cooling",
                warmUp,
                "Warm Up",
                isCooling);

            dll.GetCanGetCoolerPower(handle, out canGetCoolerPower);
            AddListen(setPoint.Value, OnSetPointChanged);

            isFastCoolingModeOn = new SmartHandler<bool>();
            // Turning fast mode on asks for confirmation. Answering No sets the value back to
            // false, which runs this listener again with false, and that run does nothing.
            AddListen(isFastCoolingModeOn, () =>
            {
                if (isFastCoolingModeOn.Value)
                {
                    if(MessageBox.Show(
                        "Enabling fast cooling mode may pose a risk to the camera's hardware. Do you want to proceed?",
                        "Warning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                    {
                        isFastCoolingModeOn.Value = false;
                    }
                }
            });

            // Polls the camera repeatedly through the timing base, and also once straight away.
            AddRepeat(Cycle, "DORVILIACoolingControl-Cycle", 1000);
            Cycle();
        }

        private void Cycle()
        {
            if (handle == 0)
                return;
            // Error sticks: once it is set, polling stops until SetHandle(0) resets status to Off.
            if (status.Value == ArtemisCoolingStatus.Error)
                return;

            bool coolingOn;
            if (!dll.GetCoolerOn(handle, out coolingOn))
            {
                DebugReporter.WriteMessage("Failed to get cooling on");
                status.Value = ArtemisCoolingStatus.Error;
                return;
            }

            // Cooler on plus warming up means WarmingUp; otherwise on means Cooling and off means
            // Off.
            dll.WarmingUp(handle, ref warmingUp);
            if (coolingOn && warmingUp)
                status.Value = ArtemisCoolingStatus.WarmingUp;
            else
                status.Value = coolingOn ? ArtemisCoolingStatus.Cooling : ArtemisCoolingStatus.Off;

            // Without cooling support, status is forced to Off after the poll, and temperature and
            // power are not read.
            if (!hasCooling.Value)
            {
                DebugReporter.WriteMessage("*** DORVILIA No Cooling ***");
                status.Value = ArtemisCoolingStatus.Off;
                return;
            }

            double temp = 0;
            if (dll.GetCCDTemperature(handle, ref temp))
            {
                temp = Math.Round(temp, 1);
                temperature.Value = temp;
                // Example: startTemp 18.3 and a reading of -10.24 rounds to -10.2, giving a Delta
                // of -28.5.
                delta.Value = temp - startTemp;
            }

            double tmpPower;
            // Power is read only if the camera reported earlier that it can give cooler power.
            if (canGetCoolerPower)
            {
                if (dll.GetCoolerPower(handle, out tmpPower))
                {
                    power.Value = tmpPower;
                }
            }
        }

        public void SetHandle(uint value)
        {
            // Setting the same handle again does nothing, so capabilities are not read twice.
            if (handle == value)
                return;

            handle = value;

            // Clearing the handle resets the exposed state so bound views stop showing the old
            // camera.
            if (handle == 0)
            {
                hasCooling.Value = false;
                status.Value = ArtemisCoolingStatus.Off;
                temperature.Value = 0;
                return;
            }

            // The fan is set to full only when the running application domain is named
            // TestBench.exe.
            if (AppDomain.CurrentDomain.FriendlyName == "TestBench.exe")
                dll.SetFanMode(handle, DORVILIA_FanMode.DORVILIA_FAN_FULL);

            bool canSet;
            dll.GetCanSetCCDTemperature(handle, out canSet);
            dll.GetCanGetCoolerPower(handle, out canGetCoolerPower);
            // hasCooling is only raised here; it goes back to false only when the handle is
            // cleared.
            if (canSet)
            {
                hasCooling.Value = canSet;
                DebugReporter.WriteMessage("*** DORVILIA Can Get Cooling ***");
            }

            Cycle();
        }

        public void Disconnect()
        {
            SetHandle(0);
        }

        private void DoStartCooling()
        {
            DebugReporter.WriteMessage("*** DoStartCooling ***");
            if (!hasCooling.Value)
                return;

            // Keeps the highest temperature seen at start, so Delta measures from the warmest
            // starting point.
            if (temperature.Value > startTemp)
                startTemp = temperature.Value;

            // The set point is sent before the cooler is turned on, so cooling starts toward the
            // current target.
            dll.SetCCDTemperatureSetpoint(handle, setPoint.Value.Value);
            if (isFastCoolingModeOn.Value)
                dll.SetFastCoolerOn(handle, true);
            else
                dll.SetCoolerOn(handle, true);
            Cycle();
        }

        private void DoWarmUp()
        {
            if (warmingUp || !hasCooling.Value)
                return;

            if (temperature.Value > startTemp)
                startTemp = temperature.Value;

            DebugReporter.WriteMessage("*** DoStartWarmUp ***");
            warmingUp = true;
            dll.WarmUp(handle);
            Cycle();
        }

        public ISmartHandler<bool> HasCooling { get { return hasCooling; } }
        public ISmartHandler<bool> PowerBased { get { return powerBased; } }
        public ISmartHandler<ArtemisCoolingStatus> Status { get { return status; } }
        public ISmartHandler<double> Temperature { get { return temperature; } }
        public ISmartHandler<double> Power { get { return power; } }
        public ISmartHandler<double> Delta { get { return delta; } }
        public ISmartRangeInt SetPoint { get { return setPoint; } }
        public ISmartToggle OnOffSwitch { get; private set; }
        public ISetableSmartHandler<bool> EnableFastCoolingMode { get { return isFastCoolingModeOn; } }
        private SmartHandler<bool> isFastCoolingModeOn { get; }

        private void OnSetPointChanged()
        {
            // Outside Cooling the set point is only stored; DoStartCooling sends it when cooling
            // starts.
            if (status.Value != ArtemisCoolingStatus.Cooling)
                return;

            dll.SetCCDTemperatureSetpoint(handle, setPoint.Value.Value);
        }
    }
}
