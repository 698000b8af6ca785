using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Camera cooling control
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CoolingControlEmpty : ICoolingControl
    {
        private static ICoolingControl empty = new CoolingControlEmpty();
        public static ICoolingControl Empty
        {
            get { return empty; }
        }

        public CoolingControlEmpty()
        { HasCooling = new SmartHandler<bool>(false);
        PowerBased = new SmartHandler<bool>(false);
        Status = new SmartHandler<ArtemisCoolingStatus>(ArtemisCoolingStatus.Off);
        Temperature = new SmartHandler<double>(0);
        Power = new SmartHandler<double>(0);
        Delta = new SmartHandler<double>(0);
        OnOffSwitch = new SmartToggle("Always Off");
  		this.PID_P = SmartRangeDouble.Empty;
		this.PID_I = SmartRangeDouble.Empty;
		this.PID_D = SmartRangeDouble.Empty;
        this.EnableFastCoolingMode = new SmartHandler<bool>(false);
        this.AdvancedCoolingWaypoints = new SimpleArray<float>();
        this.PwrToSend = SmartRangeInt.Empty;
        this.AdvancedCoolingTimeAtWaypoint = SmartRangeInt.Empty;}

        /// <summary>
        /// Flag to let us know if cooling is available on this camera
        /// </summary>
        public ISmartHandler<bool> HasCooling { get; private set; }

        /// <summary>
        /// Power based cooling..
        /// </summary>
		public ISmartHandler<bool> PowerBased { get; private set; }

        /// <summary>
        /// Cooling status
        /// </summary>
        public ISmartHandler<ArtemisCoolingStatus> Status { get; private set; }

        /// <summary>
        /// Current sensor temperature
        /// </summary>
        public ISmartHandler<double> Temperature { get; private set; }

        /// <summary>
        /// Power
        /// </summary>
		public ISmartHandler<double> Power { get; private set; }

        /// <summary>
        /// The temperature delta between starting and now
        /// </summary>
        public ISmartHandler<double> Delta { get; private set; }

        /// <summary>
        /// Set point
        /// </summary>
        public ISmartRangeInt SetPoint { get { return SmartRangeInt.Empty; } }

        /// <summary>
        /// On/Off switch
        /// </summary>
        public ISmartToggle OnOffSwitch { get; private set; }

        /// <summary>
        /// P Value
        /// </summary>
		public ISmartRangeDouble PID_P { get; }

        /// <summary>
        /// I value
        /// </summary>
		public ISmartRangeDouble PID_I { get; }

        /// <summary>
        /// D value
        /// </summary>
		public ISmartRangeDouble PID_D { get; }

        /// <summary>
        /// Power to send
        /// </summary>
		public ISmartRangeInt PwrToSend { get; }

        /// <summary>
        /// Enable fast cooling mode
        /// </summary>
		public ISetableSmartHandler<bool> EnableFastCoolingMode { get; }

        /// <summary>
        /// Cooling waypoint array for advanced cooling
        /// </summary>
		public IEditableArray<float> AdvancedCoolingWaypoints { get; }

        /// <summary>
        /// Time to wait at each waypoint
        /// </summary>
		public ISmartRangeInt AdvancedCoolingTimeAtWaypoint { get; }
    }
}
