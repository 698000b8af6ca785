using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A toggle that can be used to make an auto guide pulse on a given direction.
    /// </summary>
    public interface IAutoGuiderPulseToggle : ISmartToggle, ISimpleUpdatable
    {
        /// <summary>
        /// Pulses the toggle with the given number of ms.
        /// </summary>
        /// <param name="ms">The number of milliseconds to pulse for</param>
        void Pulse(int ms);
    }
}
