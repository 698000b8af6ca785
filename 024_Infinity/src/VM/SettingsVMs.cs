using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Infinity.VM
{
    /// <summary>
    /// The cooler settings, shown through their settings editor.
    /// </summary>
    public class CoolerSettingsVM : SettingsVMBase
    {
        public CoolerSettingsVM(ICoolerSettings settings)
            : base(settings, true, null)
        {
        }
    }

    /// <summary>
    /// The FITS file settings, shown through their settings editor.
    /// </summary>
    public class FITSSettingsVM : SettingsVMBase
    {
        public FITSSettingsVM(IFITSSettings settings)
            : base(settings, true, null)
        {
        }
    }
}
