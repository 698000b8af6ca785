/*
 * Contract pairing a Shutdown call with a read-only SettingsEditor accessor.
 */
using Ixsalin.Core.Control;

namespace Ixsalin.Core.VM
{
    public interface SettingsVM
    {
        void Shutdown();
        SettingsEditor SettingsEditor { get; }
    }
}
