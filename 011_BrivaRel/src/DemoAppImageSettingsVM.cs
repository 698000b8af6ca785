/*
 * Wraps DemoAppImageSettings for the settings panel, passes it to the base class, and re-exposes
 * the same Full Frame action instance.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;

namespace BrivaRel
{
    public class DemoAppImageSettingsVM : SettingsVMBase
    {
        #region Members

        public DemoAppImageSettingsVM(DemoAppImageSettings imageSettings)
            : base(imageSettings, true)
        {
            FullFrame = imageSettings.FullFrame;
        }

        #endregion

        public ISmartAction FullFrame { get; private set; }
    }
}
