using System.Reflection;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Cooler settings.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CoolerSettings : SettingsBase<ICoolerSettings>, ICoolerSettings
    {
        private ICoolingControl coolingControl;

        private SmartHandler<string> status;

        public CoolerSettings(ICoolingControl coolingControl)
        {
            this.coolingControl = coolingControl;
            this.status = new SmartHandler<string>(string.Empty);

            AddListen(coolingControl.Status, () => this.status.Value = Tools.RemoveCamelCase(coolingControl.Status.Value.ToString()));
        }

        public ISmartToggle OnOffSwitch
        {
            get { return coolingControl.OnOffSwitch; }

        }

        /// <summary>
        /// Ge the HasCooling handle
        /// </summary>
        public ISmartHandler<bool> HasCooling
        {
            get { return coolingControl.HasCooling; }
        }

        /// <summary>
        /// Get the Status handle
        /// </summary>
        public ISmartHandler<string> Status
        {
            get { return status; }
        }

        /// <summary>
        /// Get the Temperature handle
        /// </summary>
        public ISmartHandler<double> Temperature
        {
            get { return coolingControl.Temperature; }
        }

        /// <summary>
        /// Get the Delta handle
        /// </summary>
        public ISmartHandler<double> Delta
        {
            get { return coolingControl.Delta; }
        }

        /// <summary>
        /// Get the Setpoint handle
        /// </summary>
        public ISmartRangeInt SetPoint
        {
            get { return coolingControl.SetPoint; }
        }
    }
}
