/*
 * Holds the shared range state (minimum, maximum, midpoint) for a family of stretch controllers,
 * with protected setters that route through helper methods rather than writing the fields
 * directly. StretchController adds a model that reports updates back to it and an on/off flag. The
 * other controllers add only fixed or constructor-supplied parameters on top of the shared range.
 */
using System;

namespace App.Imaging
{
    public partial class ChangeNotifier : IChangeSource
    {
        private double minimum;
        private double maximum;
        private double midpoint;

        /// <summary>
        /// Initialise runs before any derived constructor body, so derived controllers start with
        /// the base range already set up.
        /// </summary>
        public ChangeNotifier()
        {
            Initialise();
        }

        public event EventHandler Changed2;

        /// <summary>
        /// The protected setter goes through SetMinimum, so derived classes change the value only
        /// by that route; Maximum2 and Midpoint follow the same pattern.
        /// </summary>
        public double Minimum2
        {
            get
            {
                return minimum;
            }
            protected set
            {
                SetMinimum(value);
            }
        }

        public double Maximum2
        {
            get
            {
                return maximum;
            }
            protected set
            {
                SetMaximum(value);
            }
        }

        public double Midpoint
        {
            get
            {
                return midpoint;
            }
            protected set
            {
                SetMidpoint(value);
            }
        }
    }

    public partial class StretchController : ChangeNotifier, IBalanceControl, IStarProcessor, IChangeSource
    {
        private IPixelStats stats;
        public static double defaultGamma = 2.5;
        private IFrameInfo frameInfo;
        private StretchModel model;
        private bool enabled;

        public StretchController()
        {
            // The fourth argument is the literal 2.5; it matches defaultGamma's starting value but
            // does not follow later changes to that static field.
            model = new StretchModel(0.1, 10, 0.1, 2.5, null);
            // Subscribing here ties the model's updates to this controller for the controller's
            // lifetime.
            model.Updated += OnModelUpdated;
            enabled = true;
        }

        public IValueSetting Model
        {
            get
            {
                return model;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                SetEnabled(value);
            }
        }
    }

    public partial class BasicController : ChangeNotifier, IStarProcessor, IChangeSource
    {
        public BasicController()
        {
        }
    }

    public partial class ClampedController : ChangeNotifier, IStarProcessor, IChangeSource
    {
        private const int LowerLimit = 10;
        private const int UpperLimit = 100;

        public ClampedController()
        {
        }
    }

    public partial class ScaledController : ChangeNotifier, IStarProcessor, IChangeSource
    {
        private double lowFraction;
        private double highFraction;

        public ScaledController(double lowPercent, double highPercent)
        {
            // Percentages become fractions, so lowPercent 5 and highPercent 95 become 0.05 and
            // 0.95.
            lowFraction = 0.01 * lowPercent;
            highFraction = 0.01 * highPercent;
        }
    }
}
