/*
 * Wraps the cooler temperature and set-point settings for the view's settings editor.
 */
using Ixsalin.Core.VM;
using SysaRex.Model;

namespace SysaRex.VM
{
    public class CoolerSettingsVM : SettingsVMBase
    {
        public CoolerSettingsVM(ICoolerSettings settings)
            : base(settings, true, null)
        {
        }
    }
}
