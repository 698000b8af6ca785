namespace Ixsalin.Image
{
    /// <summary>
    /// Filter wheel manager helpers that mirror the camera ones. SelectedDeviceIsNone treats a null
    /// selection or one named None as none. TrySelectDevice selects the first listed device
    /// matching name and serial and otherwise leaves the selection unchanged.
    /// </summary>
    public static class IDeviceManagerFilterWheelExtender
    {
        public static bool SelectedDeviceIsNone(this IDeviceManagerFilterWheel manager)
        {
            IDevice device = manager.SelectedDevice.Value;
            if (device == null)
                return true;
            return device.Name == "None";
        }

        public static void TrySelectDevice(this IDeviceManagerFilterWheel manager, string name, string serial)
        {
            foreach (IDevice device in manager)
                if (device.IsTheSameAs(serial, name))
                {
                    manager.SelectedDevice.Value = device;
                    return;
                }
        }
    }
}
