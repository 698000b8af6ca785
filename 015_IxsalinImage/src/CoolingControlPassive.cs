/*
 * Provides an ICoolingControl that never talks to hardware: every value is fixed when the object
 * is built. Status is Cooling when the constructor is told cooling exists and Unknown otherwise,
 * and the temperature can mirror a handler supplied by the caller. The PID values and power level
 * are empty ranges, and the toggle only shows "-", so nothing can be switched.
 */
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CoolingControlPassive : ICoolingControl
    {
        private SmartHandler<bool> hasCooling;
        private SmartHandler<ArtemisCoolingStatus> status;
        /// <summary>
        /// A holder rather than a plain handler, so an outside temperature source can be shown
        /// through Temperature.
        /// </summary>
        private SmartHandlerHolder<double> temperature;
        private SmartHandler<double> power;
        private SmartHandler<double> delta;
        private SmartRangeInt setPoint;

        public ISmartRangeDouble PID_P { get; } = SmartRangeDouble.Empty;

        public ISmartRangeDouble PID_I { get; } = SmartRangeDouble.Empty;

        public ISmartRangeDouble PID_D { get; } = SmartRangeDouble.Empty;

        public ISmartRangeInt PwrToSend { get; } = SmartRangeInt.Empty;

        public CoolingControlPassive(bool hasCooling, ISmartHandler<double> temp = null)
        {
            this.hasCooling = new SmartHandler<bool>(hasCooling);
            PowerBased = new SmartHandler<bool>(false);
            // Status is set once here and never changes afterwards.
            status = new SmartHandler<ArtemisCoolingStatus>(hasCooling ? ArtemisCoolingStatus.Cooling : ArtemisCoolingStatus.Unknown);
            temperature = new SmartHandlerHolder<double>();
            // Without a supplied source the temperature stays fixed at 0.
            if (temp == null) temperature.SetHandler(new SmartHandler<double>(0));
            else temperature.SetHandler(temp);

            power = new SmartHandler<double>(0);
            delta = new SmartHandler<double>(0);
            setPoint = SmartRangeInt.CreateLinear(-40, 20, 0);
            // A display-only toggle, with no actions to start or stop cooling.
            this.OnOffSwitch = new SmartToggle("-");
            this.EnableFastCoolingMode = new SmartHandler<bool>(false);
        }

        /// <summary>
        /// Flag to let us know if cooling is available on this camera
        /// </summary>
        public ISmartHandler<bool> HasCooling
        {
            get { return hasCooling; }
        }

        /// <summary>
        /// Power based cooling.
        /// </summary>
        public ISmartHandler<bool> PowerBased { get; }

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
        public ISmartHandler<double> Power
        {
            get { return power; }
        }

        /// <summary>
        /// The temperature delta between starting and now
        /// </summary>
        public ISmartHandler<double> Delta
        {
            get { return delta; }
        }

        /// <summary>
        /// Set point, Target temperature
        /// </summary>
        public ISmartRangeInt SetPoint
        {
            get { return setPoint; }
        }

        /// <summary>
        /// On/Off switch
        /// </summary>
        public ISmartToggle OnOffSwitch { get; private set; }

        /// <summary>
        /// Enable fast cooling mode
        /// </summary>
        public ISetableSmartHandler<bool> EnableFastCoolingMode { get; }
    }
}
