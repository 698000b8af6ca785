/*
 * Holds the equipment-wide AutoConnect flag, which is off by default, and persists the whole
 * object to Equipment.txt in the given settings folder.
 */
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
    /// <summary/>
    public class EquipmentManagerSettings 
        : BaseListener, IEquipmentManagerSettings
    {
        /// <summary/>
        public EquipmentManagerSettings(string settingsDir)
        {
            this.AutoConnect = new SmartHandler<bool>(false);
            
            this.AddSaveFile(this, Path.Combine(settingsDir, "Equipment.txt"), true);
        }

        /// <inheritdoc/>
        public ISetableSmartHandler<bool> AutoConnect
        {
            get;
            private set;
        }
    }
}
