/*
 * Controls camera cooling: availability and power-based flags, status, temperature, power and
 * delta readings, a ranged set point, an on/off toggle, PID gains, a power value to send and a
 * fast cooling switch.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface ICoolingControl
    {
        ISmartHandler<bool> HasCooling { get; }
        ISmartHandler<bool> PowerBased { get; }
        ISmartHandler<ArtemisCoolingStatus> Status { get; }
        ISmartHandler<double> Temperature { get; }
        ISmartHandler<double> Power { get; }
        ISmartHandler<double> Delta { get; }
        ISmartRangeInt SetPoint { get; }
        ISmartToggle OnOffSwitch { get; }
        /// <summary>
        /// The three PID gains are separate ranged doubles, so each can be tuned on its own.
        /// </summary>
        ISmartRangeDouble PID_P { get; }
        ISmartRangeDouble PID_I { get; }
        ISmartRangeDouble PID_D { get; }
        ISmartRangeInt PwrToSend { get; }
        ISetableSmartHandler<bool> EnableFastCoolingMode { get; }
    }
}
