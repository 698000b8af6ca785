using System.Text;

namespace Ixsalin.Image
{
    /// <summary>
    /// Describes a device by name and serial plus a presence flag. DeviceExtender matches devices
    /// on name and serial only, so a present and an absent copy of the same camera count as the
    /// same. Device can be overwritten in place through Set or SetFrom. EmptyDevice is the shared
    /// placeholder named None with an empty serial.
    /// </summary>
    public static class DeviceExtender
    {
        public static bool IsTheSameAs(this IDevice device, IDevice two)
        {
            return IsTheSameAs(device, two.Serial, two.Name);
        }

        public static bool IsTheSameAs(this IDevice device, string serial, string name)
        {
            if (device.Name != name)
                return false;

            if (device.Serial != serial)
                return false;

            return true;
        }
    }


    public class Device : IDevice
    {
        /// <summary>
        /// One EmptyDevice instance is returned to every caller of Empty.
        /// </summary>
        private static EmptyDevice empty = new EmptyDevice();

        public static IDevice Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// This overload marks the device as present.
        /// </summary>
        public Device(string serial, string name)
        {
            this.Name = name;
            this.Serial = serial;
            this.IsPresent = true;
        }

        public Device(string serial, string name, bool isPresent)
        {
            this.IsPresent = isPresent;
            this.Name = name;
            this.Serial = serial;
        }

        public void SetFrom(IDevice device)
        {
            Set(device.Serial, device.Name, device.IsPresent);
        }

        public void Set(string serial, string name, bool isPresent)
        {
            this.Name = name;
            this.Serial = serial;
            this.IsPresent = isPresent;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(Name);
            // Example: name "Cam", serial "123", not present gives "Cam 123(Not Available)". An
            // empty serial drops both the space and the serial.
            if (Serial != string.Empty)
                builder.Append(
                    string.Format(" {0}", Serial));

            if (!IsPresent)
                builder.Append("(Not Available)");

            return builder.ToString();
        }

        public string Name { get; private set; }
        public string Serial { get; private set; }
        /// <summary>
        /// The public setter lets a device list mark an entry present or absent without replacing
        /// it.
        /// </summary>
        public bool IsPresent { get; set; }
    }

    public class EmptyDevice : IDevice
    {

        public EmptyDevice()
        {
            this.Name = "None";
            this.Serial = string.Empty;
            this.IsPresent = true;
        }

        public override string ToString()
        {
            return Name;
        }

        public string Name { get; private set; }
        public string Serial { get; private set; }
        public bool IsPresent { get; private set; }
    }
}
