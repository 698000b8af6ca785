/*
 * Exposes shutter open/close and an optional nullable shutter speed with a separate
 * SetShutterSpeed action, each beside its capability flag.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraShutterControl
    {
        ISmartHandler<bool> HasShutterControl { get; }
        ISmartToggle OpenCloseShutter { get; }

        ISmartHandler<bool> HasSetShutterSpeed { get; }
        ISetableSmartHandler<int?> ShutterSpeed { get; }
        ISmartAction SetShutterSpeed { get; }
    }
}
