// Stand-in for the ASCOM platform (not a rebuild): own minimal driver profile. Values are kept
// per device type and driver id (ProgId), optionally under a sub-key, in the file ProfileStore names.
using System;
using System.Collections;

namespace ASCOM.Utilities
{
    public class Profile : IDisposable
    {
        public Profile()
        {
            DeviceType = "Telescope";
        }

        /// <summary>Device type the driver ids belong to, e.g. "Camera" or "FilterWheel".</summary>
        public string DeviceType { get; set; }

        public string GetValue(string driverId, string name)
        {
            return GetValue(driverId, name, "", "");
        }

        public string GetValue(string driverId, string name, string subKey)
        {
            return GetValue(driverId, name, subKey, "");
        }

        /// <summary>The stored value, or defaultValue when none is stored.</summary>
        public virtual string GetValue(string driverId, string name, string subKey, string defaultValue)
        {
            return ProfileStore.GetValue(DeviceType, driverId, name, subKey) ?? defaultValue;
        }

        public void WriteValue(string driverId, string name, string value)
        {
            WriteValue(driverId, name, value, "");
        }

        public virtual void WriteValue(string driverId, string name, string value, string subKey)
        {
            ProfileStore.WriteValue(DeviceType, driverId, name, value, subKey);
        }

        public void Register(string driverId, string description)
        {
            ProfileStore.Register(DeviceType, driverId, description);
        }

        public void Unregister(string driverId)
        {
            ProfileStore.Unregister(DeviceType, driverId);
        }

        public bool IsRegistered(string driverId)
        {
            return ProfileStore.IsRegistered(DeviceType, driverId);
        }

        /// <summary>The registered drivers of a device type, as KeyValuePair(ProgId, description).</summary>
        public ArrayList RegisteredDevices(string deviceType)
        {
            return ProfileStore.RegisteredDevices(deviceType);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A key and its value, as RegisteredDevices lists them.</summary>
    public class KeyValuePair
    {
        public KeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }
    }

    /// <summary>General helper object; the suite only creates and disposes it.</summary>
    public class Util : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
