/*
 * Drives a camera cooler through IArtemisDLL and publishes its state as smart handlers. Nothing
 * reaches the device until SetHandle receives a non-zero handle, which reads the cooler's flags
 * and sensor count to choose between set-point cooling, power-based cooling or read-only
 * monitoring. Listeners on the set point, PID values and power level push each change to the
 * device, and the repeating Cycle polls status, temperature and power. The on/off toggle runs
 * DoStartCooling or DoWarmUp, and both end by calling Cycle to refresh the readings.
 */
using System;
using System.Reflection;

using Ixsalin.Core;
using System.Diagnostics;


namespace Ixsalin.Image
{
    /// <summary>
    /// Camera cooling control
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CoolingControl : BaseTimeListener, ICoolingControl
    {
        /// <summary>
        /// Dangerous setting, do not use unless asked by Ixsalin Support
        /// </summary>
        public static bool SwitchCoolerOffOnConnect = false;

        /// <summary>
        /// Bit 16 marks a cooler with on/off set-point control; COOLING_ON_OFF - 1 gives 15, the
        /// mask of the four lower bits.
        /// </summary>
        private const int COOLING_ON_OFF = 16;

        /// <summary>
        /// IntPtr.Zero means no camera; Cycle does nothing while it stays zero.
        /// </summary>
        private IntPtr handle;

        private ITestBench testBench;

        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasCooling;
        private SmartHandler<ArtemisCoolingStatus> status;
        private SmartHandler<double> temperature;
        private SmartHandler<double> power;
        private SmartHandler<double> delta;
        private SmartRangeIntHolder setPoint;
        private SmartToggleHolder onOffSwitch;
        private SmartRangeDoubleHolder pid_P;
        private SmartRangeDoubleHolder pid_I;
        private SmartRangeDoubleHolder pid_D;
        private SmartRangeIntHolder pwrToSend;
		private SmartHandler<bool> isFastCoolingModeOn;

        /// <summary>
        /// Temperature captured when cooling starts; Delta is measured from it.
        /// </summary>
        private double startTemp;

        /// <summary>
        /// When true, setPoint holds a power level from 0 to 255 rather than a temperature.
        /// </summary>
        private SmartHandler<bool> powerBased;

        public CoolingControl(ITimingHelper timing, IArtemisDLL artemisDLL, ITestBench testBench = null)
            : base(timing)
        {
            this.testBench = testBench;

            this.artemisDLL = artemisDLL;

            hasCooling = new SmartHandler<bool>(false);
            powerBased = new SmartHandler<bool>(false);
            status = new SmartHandler<ArtemisCoolingStatus>(ArtemisCoolingStatus.Unknown);
            temperature = new SmartHandler<double>(0);
            power = new SmartHandler<double>(0);
            delta = new SmartHandler<double>(0);
            // SetHandle restores this same range on disconnect if power-based mode had replaced
            // it.
            setPoint = new SmartRangeIntHolder(SmartRangeInt.CreateLinear(-40, 20, 0));


            // The on action is tied to status being Off; the toggle's state handler reads true
            // whenever status is anything but Cooling.
            var on = new SmartAction(DoStartCooling, new SmartBoolHandler<ArtemisCoolingStatus>(status, ArtemisCoolingStatus.Off));
            var off = new SmartAction(DoWarmUp, null);
            var handler = new SmartBoolHandler<ArtemisCoolingStatus>(status,
                                                                     s => status.Value != ArtemisCoolingStatus.Cooling);
            onOffSwitch = new SmartToggleHolder();
            onOffSwitch.Set(new SmartToggle(on, "Start Cooling", off, "Warm Up", handler));
   
            pid_P = new SmartRangeDoubleHolder(SmartRangeDouble.CreateLinear(0, 5, 3, 0.01));
            pid_I = new SmartRangeDoubleHolder(SmartRangeDouble.CreateLinear(0, 1, 0.022, 0.01));
            pid_D = new SmartRangeDoubleHolder(SmartRangeDouble.CreateLinear(0, 1, 0, 0.01));
            // The top value 101 acts as "follow the set point"; any lower value is sent to the
            // device as a direct power level.
            pwrToSend = new SmartRangeIntHolder(SmartRangeInt.CreateLinear(0, 101, 101));
			isFastCoolingModeOn = new SmartHandler<bool>(false);

            handle = IntPtr.Zero;

            AddListen(setPoint.Value, OnSetPointChanged);
            AddListen(pid_P.Value, OnPChanged);
            AddListen(pid_I.Value, OnIChanged);
            AddListen(pid_D.Value, OnDChanged);
            AddListen(pwrToSend.Value, OnPwrToSendChanged);
			// Turning fast cooling on asks the user to confirm, and answering No sets the flag
			// back to false.
			AddListen(isFastCoolingModeOn, () => 
				{	
					if(isFastCoolingModeOn.Value && System.Windows.Forms.MessageBox.Show("Enabling fast cooling mode may pose a risk to the camera's hardware. Do you want to proceed?", "Warning", 
					    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
					{
						isFastCoolingModeOn.Value = false;
					}
				}, 
				false);
            
        	AddRepeat(Cycle, "CoolingControl-Cycle");
			
            // Runs once straight away; at construction the handle is still zero, so this call
            // returns at once.
            Cycle();
        }

        private void Cycle()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            
            // An Error or Unknown reading is replaced, when a test bench is present, by Cooling or
            // Off according to the bench's camera power.
            status.Value = artemisDLL.CoolingStatus(handle);
            if (status == ArtemisCoolingStatus.Error || status == ArtemisCoolingStatus.Unknown)
            {
                if (testBench != null)
                {
                    status.Value = testBench.CameraPower.IsOn.Value
                                       ? ArtemisCoolingStatus.Cooling
                                       : ArtemisCoolingStatus.Off;
                }
                else status.Value = status;
            }else status.Value = status;

            // Without cooling, status is forced to Off and no temperature or power is read.
            if (!hasCooling.Value)
            {
                status.Value = ArtemisCoolingStatus.Off;
                return;
            }

            double sens;
            // Only sensor index 0 is read; on a failed read, temperature and Delta keep their
            // previous values.
            if (artemisDLL.GetTemperatureSensorInfo(handle, 0, out sens))
            {
                temperature.Value = sens;

                // For example, cooling started at 18 with the sensor now at -10 gives a Delta of
                // -28.
                delta.Value = sens - startTemp;
            }


            double dPower;
            if (artemisDLL.CoolingPowerPercent(handle, out dPower))
            {
                power.Value = dPower;
            }
            
        }

        public void SetHandle(IntPtr value)
        {
            // Passing the current handle again does nothing, so repeated connects don't re-query
            // the cooler.
            if (handle == value)
            {
                return;
            }
            handle = value;
            // A zero handle clears the readings and puts back the temperature set-point range if
            // power-based mode had changed it.
            if (handle == IntPtr.Zero)
            {
                hasCooling.Value = false;
                status.Value = ArtemisCoolingStatus.Off;
                temperature.Value = 0;
                if (powerBased.Value)
                {
                    powerBased.Value = false;
                    setPoint.SetFrom(SmartRangeInt.CreateLinear(-40, 20, 0));
                }
                return;
            }

            if (SwitchCoolerOffOnConnect)
            {
                DoWarmUp();
            }
            int flags, steps, nmrPower, maxTemperature, maxPower;

            ArtemisError apiResult = artemisDLL.CoolingInfo(handle, out flags, out steps, out nmrPower, out maxPower, out maxTemperature);
            
            int nmrSensors;
            bool temperatureSensorSuccess = artemisDLL.GetNmrTemperatureSensors(handle, out nmrSensors);

            // The connect attempt is abandoned only when the sensor query gives nothing and
            // CoolingInfo also fails.
            if (nmrSensors == 0 || !temperatureSensorSuccess)
            {
                if (apiResult != ArtemisError.OK)
                {
                    return;
                }
            }

            // Full set-point cooling needs bit 16 together with at least one working sensor; Cycle
            // then pulls the first readings.
            if ((flags & COOLING_ON_OFF) == COOLING_ON_OFF && nmrSensors != 0 && temperatureSensorSuccess)
            {
                hasCooling.Value = true;
                Cycle();

                return;
            }

            // All four low bits set selects power-based mode: flags of 15 match, as do flags of 31
            // with no sensor, since those miss the branch above.
            if ((flags & (COOLING_ON_OFF - 1)) == (COOLING_ON_OFF - 1))
            {
                hasCooling.Value = true;
                powerBased.Value = true;
                setPoint.SetFrom(SmartRangeInt.CreateLinear(0, 255, 0));
                return;
            }

            // No flags and exactly one sensor means monitoring only: the toggle shows "-" and the
            // set point is emptied; any other combination leaves hasCooling unchanged.
            if (flags == 0 && nmrSensors == 1)
            {
                hasCooling.Value = true;
                onOffSwitch.Set(new SmartToggle("-"));
                setPoint.SetFrom(SmartRangeInt.Empty);
                Cycle();
            }
        }

        public void Disconnect()
        {
            SetHandle(IntPtr.Zero);
        }

        private void OnSetPointChanged()
        {
            // make sure we only update when we are in cooling mode!
            if (status.Value != ArtemisCoolingStatus.Cooling)
            {
                return;
            }
            // The same set-point value is sent as a temperature or as a power level, depending on
            // the mode.
            if (!powerBased.Value)
            {
                artemisDLL.SetCooling(handle, setPoint.Value.Value);
            }else artemisDLL.SetCoolingPower(handle, setPoint.Value.Value);
            
        }

        private void OnPChanged()
        {
            // P is scaled as value/100*5, so the default 3 is sent as 0.15.
            artemisDLL.SetPID_P(handle, (float)((pid_P.Value.Value / 100) * 5));
        }

        private void OnIChanged()
        {
            // The value is cast to float and then divided by 100, so the default 0.022 is sent as
            // 0.00022.
            artemisDLL.SetPID_I(handle, (float)pid_I.Value.Value / 100);
        }

        private void OnDChanged()
        {
            artemisDLL.SetPID_D(handle, (float)pid_D.Value.Value / 100);
        }

        private void OnPwrToSendChanged()
        {
            // make sure we only update when we are in cooling mode!
            if (status.Value != ArtemisCoolingStatus.Cooling)
            {
                return;
            }

            // Moving the power level back to 101 returns the cooler to set-point control.
            if (pwrToSend.Value.Value == 101)
            {
                artemisDLL.SetCooling(handle, setPoint.Value.Value);
            }
            else artemisDLL.SetCoolingPower(handle, pwrToSend.Value.Value);
        }

        private void DoStartCooling()
        {
            DebugReporter.WriteMessage("*** DoStartCooling ***");
            // Taken before any command, so Delta counts from the temperature at the moment cooling
            // was asked for.
            startTemp = temperature.Value;
            bool success = false;
            
            Stopwatch sw = Stopwatch.StartNew();
            // The command is retried back to back for up to 3 seconds until the device reports
            // success.
            while (sw.ElapsedMilliseconds < 3000 && !success)
            {
                // An explicit power level wins over the fast-cooling flag, and fast cooling only
                // changes the call in temperature mode; in power-based mode both branches send the
                // set point as power.
                if (pwrToSend.Value.Value != 101)
                {
                    success = artemisDLL.SetCoolingPower(handle, pwrToSend.Value.Value);
                }
                else if (this.isFastCoolingModeOn.Value)
                {
                    success = (powerBased.Value ? artemisDLL.SetCoolingPower(handle, setPoint.Value.Value) : artemisDLL.SetFastCooling(handle, setPoint.Value.Value));
                }
                else
                {
                    success = (powerBased.Value ? artemisDLL.SetCoolingPower(handle, setPoint.Value.Value) : artemisDLL.SetCooling(handle, setPoint.Value.Value));
                }
            }
            
            // A failure is only logged, and Cycle still runs to show whatever state the device
            // reports.
            if (!success)
            {
            	DebugReporter.WriteMessage("CoolingControl: Start Cooling Failed");
            }

            sw.Stop();
            Cycle();
        }

        private void DoWarmUp()
        {
            artemisDLL.CoolerWarmUp(handle);

            // Refreshes the readings at once instead of waiting for the next repeat.
            Cycle();
        }

        /// <summary>
        /// Flag to let us know if cooling is available on this camera
        /// </summary>
        public ISmartHandler<bool> HasCooling
        {
            get { return hasCooling; }
        }

        /// <summary>
        /// Power based cooling..
        /// </summary>
        public ISmartHandler<bool> PowerBased
        {
            get { return powerBased; }
        }

        /// <summary>
        /// Cooling status
        /// </summary>
        public ISmartHandler<ArtemisCoolingStatus> Status
        {
            get { return status; }
        }

        /// <summary>
        /// Current sensor temperature
        /// </summary>
        public ISmartHandler<double> Temperature
        {
            get { return temperature; }
        }

        /// <summary>
        /// Power
        /// </summary>
        public ISmartHandler<double> Power { get { return power; } }

        /// <summary>
        /// The temperature delta between starting and now
        /// </summary>
        public ISmartHandler<double> Delta
        {
            get { return delta; }
        }

        /// <summary>
        /// Temperature set point
        /// </summary>
        public ISmartRangeInt SetPoint
        {
            get { return setPoint; }
        }

        /// <summary>
        /// On/Off switch
        /// </summary>
        public ISmartToggle OnOffSwitch
        {
            get { return onOffSwitch; }
        }

        public ISmartRangeDouble PID_P
        {
            get { return pid_P; }
        }

        public ISmartRangeDouble PID_I
        {
            get { return pid_I; }
        }

        public ISmartRangeDouble PID_D
        {
            get { return pid_D; }
        }

        /// <summary>
        /// A value of 101 means the set point is used instead of a direct power level.
        /// </summary>
        public ISmartRangeInt PwrToSend
        {
            get { return pwrToSend; }
        }

		/// <summary>
		/// Writes pass through the listener that asks the user to confirm before fast cooling stays
		/// on.
		/// </summary>
		public ISetableSmartHandler<bool> EnableFastCoolingMode 
		{
			get { return isFastCoolingModeOn; }
		}
    }
}
