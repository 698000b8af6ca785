using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Infinity.VM
{
    /// <summary>
    /// The cooler settings, shown through their settings editor, and the cooler's on/off switch.
    /// </summary>
    public class CoolerSettingsVM : SettingsVMBase
    {
        public CoolerSettingsVM(ICoolerSettings settings)
            : base(settings, true, null)
        {
            OnOffSwitch = settings.OnOffSwitch;
        }

        public ISmartToggle OnOffSwitch { get; private set; }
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

    /// <summary>
    /// The camera choice, shown through its settings editor.
    /// </summary>
    public class CameraSettingsVM : SettingsVMBase
    {
        public CameraSettingsVM(ICameraSettings settings)
            : base(settings, true, null)
        {
        }
    }

    /// <summary>
    /// The advanced settings, shown through their settings editor, and their reset.
    /// </summary>
    public class AdvancedSettingsVM : SettingsVMBase
    {
        public AdvancedSettingsVM(IAdvancedSettings settings)
            : base(settings, true, null)
        {
            ResetAllSettings = settings.ResetAllSettings;
        }

        public ISmartAction ResetAllSettings { get; private set; }
    }

    /// <summary>
    /// The hidden settings, shown through their settings editor.
    /// </summary>
    public class HiddenSettingsVM : SettingsVMBase
    {
        public HiddenSettingsVM(IHiddenSettings settings)
            : base(settings, true, null)
        {
        }
    }
}
