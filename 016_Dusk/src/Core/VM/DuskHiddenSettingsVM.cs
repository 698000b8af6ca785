/*
 * Wraps the hidden settings in a SettingsEditor for a window titled "Hidden", passing true as the
 * other view models here do.
 */
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class DuskHiddenSettingsVM : IxsalinWindowVMBase
    {
        public DuskHiddenSettingsVM(IDuskHiddenSettings settings) : base("Hidden")
        {
            Settings = new SettingsEditor(settings, true);
        }

        public SettingsEditor Settings { get; private set; }
    }
}
