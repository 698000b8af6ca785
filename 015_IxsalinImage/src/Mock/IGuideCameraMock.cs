/*
 * Mock guide camera that adds drift start/stop, a drift reset and its settings object.
 */
using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    public interface IGuideCameraMock : ICamera2
    {
        ISmartToggle StartStopDrifting { get; }
        ISmartAction ResetDrift { get; }

        IGuideCameraMockSettings Settings { get; }
    }
}
