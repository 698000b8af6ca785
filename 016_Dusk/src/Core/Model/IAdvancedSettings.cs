/*
 * Five settable on/off flags: auto-connect, and whether scripting, HFR, guide and focuser features
 * are shown.
 */
using Ixsalin.Core;

namespace Dusk.Core.Model
{
    public interface IAdvancedSettings
    {
        ISetableSmartHandler<bool> AutoConnect { get; }
        ISetableSmartHandler<bool> ShowScripting { get; }
        ISetableSmartHandler<bool> ShowHFR { get; }
        ISetableSmartHandler<bool> ShowGuide { get; }
        ISetableSmartHandler<bool> ShowFocuser { get; }
    }
}
