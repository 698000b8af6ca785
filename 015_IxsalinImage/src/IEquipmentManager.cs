/*
 * Extends the equipment with a connection, managers for the main and guide cameras, and settings
 * that hold an auto-connect switch.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IEquipmentManager : IEquipment
    {
        IDeviceConnection Connection { get; }
        IImagerManager MainCameraManager { get; }
        IImagerManager GuideCameraManager { get; }

        IEquipmentManagerSettings Settings { get; }
    }

    public interface IEquipmentManagerSettings
    {
        ISetableSmartHandler<bool> AutoConnect { get; }
    }
}
