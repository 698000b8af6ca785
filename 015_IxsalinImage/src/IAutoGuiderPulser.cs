using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A src that handles and makes the toggles
    /// pulse for a given direction.
    /// </summary>
    public interface IAutoGuiderPulser
    {
        /// <summary>
        /// Gets the north toggle.
        /// </summary>
        IAutoGuiderPulseToggle North { get; }

        /// <summary>
        /// Gets the south toggle.
        /// </summary>
        IAutoGuiderPulseToggle South { get; }

        /// <summary>
        /// Gets the west toggle.
        /// </summary>
        IAutoGuiderPulseToggle West { get; }

        /// <summary>
        /// Gets the east toggle.
        /// </summary>
        IAutoGuiderPulseToggle East { get; }

        /// <summary>
        /// Gets a value indicating if the auto guide pulser
        /// is pulsing.
        /// </summary>
        ISmartHandler<bool> IsPulsing { get; }

        /// <summary>
        /// Pulses on the given direction (North | South | West | East)
        /// using the given number of milliseconds.
        /// </summary>
        /// <param name="direction">The direction</param>
        /// <param name="ms">The number of ms</param>
        void Pulse(GuideDirection direction, int ms);
    }
}
