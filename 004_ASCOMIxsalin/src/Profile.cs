using System;

namespace ASCOM.Ixsalin
{
    /// <summary>
    /// The ASCOM profile of one device type. With ignoreExceptions a value that cannot be read gives
    /// its default, and one that cannot be written is left.
    /// </summary>
    internal class Profile : ASCOM.Utilities.Profile
    {
        readonly bool ignoreExceptions;

        public Profile(string deviceType, bool ignoreExceptions = false)
        {
            DeviceType = deviceType;
            this.ignoreExceptions = ignoreExceptions;
        }

        public override string GetValue(string driverId, string name, string subKey, string defaultValue)
        {
            try
            {
                return base.GetValue(driverId, name, subKey, defaultValue);
            }
            catch (Exception) when (ignoreExceptions)
            {
                return defaultValue;
            }
        }

        public override void WriteValue(string driverId, string name, string value, string subKey)
        {
            try
            {
                base.WriteValue(driverId, name, value, subKey);
            }
            catch (Exception) when (ignoreExceptions)
            {
            }
        }
    }
}
