/*
 * Gathers the switches for advanced options into one object. AutoConnect and ShowScripting are the
 * very handlers owned by the equipment settings and the sequencer, so setting them here changes
 * those objects' own values; the other three are new local handlers with fixed starting values.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.Model
{
    public class AdvancedSettings : IAdvancedSettings
    {
        public AdvancedSettings(IEquipmentManagerSettings equipmentSettings, ISequencer2 sequencer)
        {
            AutoConnect = equipmentSettings.AutoConnect;
            ShowScripting = sequencer.AllowScripting;
            // HFR starts hidden, while the guide and focuser views start shown.
            ShowHFR = new SmartHandler<bool>(false);
            ShowGuide = new SmartHandler<bool>(true);
            ShowFocuser = new SmartHandler<bool>(true);
        }

        public ISetableSmartHandler<bool> AutoConnect { get; private set; }

        public ISetableSmartHandler<bool> ShowScripting { get; private set; }

        public ISetableSmartHandler<bool> ShowHFR { get; private set; }

        public ISetableSmartHandler<bool> ShowGuide { get; private set; }

        public ISetableSmartHandler<bool> ShowFocuser { get; private set; }
    }
}
