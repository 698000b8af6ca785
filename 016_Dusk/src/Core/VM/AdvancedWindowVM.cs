/*
 * Wraps the advanced settings in a SettingsEditor for a window that starts hidden with an empty
 * title; the editor is set only in the constructor.
 */
namespace Dusk.Core.VM
{
    using Ixsalin.Core.Control;
    using Ixsalin.Core.VM;
    using Model;

    public class AdvancedWindowVM : IxsalinWindowVMBase
    {
        public AdvancedWindowVM(IAdvancedSettings settings)
            : base(string.Empty, isVisible:false)
        {
            this.AdvancedSettings = new SettingsEditor(settings, true);
        }

        public SettingsEditor AdvancedSettings { get; private set; }
    }
}
