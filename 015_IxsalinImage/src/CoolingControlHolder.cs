/*
 * Forwards ICoolingControl to whichever control was last passed to Set, through one long-lived
 * holder object per member. The public properties always return these same holders, so code that
 * has fetched one keeps using it when the underlying control is swapped or removed. Set points
 * every holder at the new control's matching member, while Set(null) or Clear empties them all.
 * The constructor runs Set, so a holder built without a control starts with every member cleared.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CoolingControlHolder : ICoolingControl
    {
        ICoolingControl coolingControl;
        #region fields

        /// <summary>
        /// hasCooling and powerBased, like enableAdvancedCooling, are constructed with false; the
        /// other holders use their types' parameterless constructors.
        /// </summary>
        readonly SmartHandlerHolder<bool> hasCooling = new SmartHandlerHolder<bool>(false);
        readonly SmartHandlerHolder<bool> powerBased = new SmartHandlerHolder<bool>(false);
        readonly SmartHandlerHolder<ArtemisCoolingStatus> status = new SmartHandlerHolder<ArtemisCoolingStatus>();
        readonly SmartHandlerHolder<double> temperature = new SmartHandlerHolder<double>();
        readonly SmartHandlerHolder<double> power = new SmartHandlerHolder<double>();
        readonly SmartHandlerHolder<double> delta = new SmartHandlerHolder<double>();
        readonly SmartRangeIntHolder setPoint = new SmartRangeIntHolder();
        readonly SmartToggleHolder onOffSwitch = new SmartToggleHolder();
        readonly SmartRangeDoubleHolder pid_P = new SmartRangeDoubleHolder();
        readonly SmartRangeDoubleHolder pid_I = new SmartRangeDoubleHolder();
        readonly SmartRangeDoubleHolder pid_D = new SmartRangeDoubleHolder();
        readonly SmartRangeIntHolder pwrToSend = new SmartRangeIntHolder();
        readonly SmartSettableHandlerHolder<bool> enableAdvancedCooling = new SmartSettableHandlerHolder<bool>(false);
        #endregion

        /// <summary>
        /// The default null lets the holder be built before any control exists; Set then clears
        /// every holder, the same state Clear produces.
        /// </summary>
        public CoolingControlHolder(ICoolingControl control = null)
        {
            Set(control);
        }

        #region interface
        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// One call updates all thirteen holders together, either to the new control's members or
        /// to cleared; single members cannot be swapped on their own. Each holder kind uses its own
        /// method: SetHandler for plain and settable handlers, SetFrom for ranges and Set for the
        /// toggle.
        /// </summary>
        public void Set(ICoolingControl coolingControl)
        {
            if (coolingControl == null)
            {
                this.coolingControl = null;
                hasCooling.Clear();
                powerBased.Clear();
                status.Clear();
                temperature.Clear();
                power.Clear();
                delta.Clear();
                setPoint.Clear();
                onOffSwitch.Clear();
                pid_P.Clear();
                pid_I.Clear();
                pid_D.Clear();
                pwrToSend.Clear();
                enableAdvancedCooling.Clear();
            }
            else
            {
                this.coolingControl = coolingControl;
                hasCooling.SetHandler(coolingControl.HasCooling);
                powerBased.SetHandler(coolingControl.PowerBased);
                status.SetHandler(coolingControl.Status);
                temperature.SetHandler(coolingControl.Temperature);
                power.SetHandler(coolingControl.Power);
                delta.SetHandler(coolingControl.Delta);
                setPoint.SetFrom(coolingControl.SetPoint);
                onOffSwitch.Set(coolingControl.OnOffSwitch);
                pid_P.SetFrom(coolingControl.PID_P);
                pid_I.SetFrom(coolingControl.PID_I);
                pid_D.SetFrom(coolingControl.PID_D);
                pwrToSend.SetFrom(coolingControl.PwrToSend);
                // EnableFastCoolingMode is the only settable handler, and it is routed into the
                // field named enableAdvancedCooling.
                enableAdvancedCooling.SetHandler(coolingControl.EnableFastCoolingMode);
            }
        }

        public ISmartHandler<bool> HasCooling { get { return hasCooling; } }

        public ISmartHandler<bool> PowerBased { get { return powerBased; } }

        public ISmartHandler<ArtemisCoolingStatus> Status { get { return status; } }

        public ISmartHandler<double> Temperature { get { return temperature; } }

        public ISmartHandler<double> Power { get { return power; } }

        public ISmartHandler<double> Delta { get { return delta; } }

        public ISmartRangeInt SetPoint { get {return setPoint; } }

        public ISmartToggle OnOffSwitch { get { return onOffSwitch; } }

        public ISmartRangeDouble PID_P { get { return pid_P; } }

        public ISmartRangeDouble PID_I { get { return pid_I; } }

        public ISmartRangeDouble PID_D { get { return pid_D; } }

        public ISmartRangeInt PwrToSend { get { return pwrToSend; } }

        public ISetableSmartHandler<bool> EnableFastCoolingMode { get { return enableAdvancedCooling; } }
        #endregion
    }
}
