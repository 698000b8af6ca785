/*
 * Adds extension methods over the IArtemisDLL camera interface and exposes one shared wrapper
 * instance through ArtemisDLL.Direct. Each extension calls one or two IArtemisDLL methods with a
 * camera handle, then turns the raw outputs into strings, a percentage, a cooling status value or
 * typed values. Camera-specific options travel as byte arrays: getters decode values in order with
 * BytesHelper.Read and a shared offset, and setters encode values with BytesHelper.Add before
 * sending them.
 */
namespace Ixsalin.Core {

    using global::ArtemisDLL.NET;
    using System;

    public static class IArtemisDLLExtender {

        /// <summary>
        /// Tries the integer serial first and writes it in decimal, ignoring the flags output. Only
        /// if that call fails does it ask for the string form. If both fail, serial is empty and
        /// the method returns false.
        /// </summary>
        public static bool CameraSerialString(this IArtemisDLL dll, IntPtr handle, out string serial) {
            int flags;
            int serialNumber;
            if (dll.CameraSerial(handle, out flags, out serialNumber)) {
                serial = serialNumber.ToString();
                return true;
            }
            if (dll.CameraSerialEx(handle, out serial)) {
                return true;
            }
            serial = string.Empty;
            return false;
        }

        public static bool CameraName(this IArtemisDLL dll, IntPtr handle, out string name) {
            ArtemisPropertiesWrapper value;
            // On failure name is set to an empty string, so callers that read the out value still
            // get a string.
            if (!dll.Properties(handle, out value)) {
                name = string.Empty;
                return false;
            }
            name = value.Description;
            return true;
        }

        /// <summary>
        /// Both StartExposure overloads narrow the duration to float before the call, so long or
        /// finely divided durations lose precision. A 90-second TimeSpan is passed as 90f.
        /// </summary>
        public static bool StartExposure(this IArtemisDLL dll, IntPtr handle, double seconds) {
            return dll.StartExposure(handle, (float)seconds);
        }

        public static bool StartExposure(this IArtemisDLL dll, IntPtr handle, TimeSpan time) {
            return dll.StartExposure(handle, (float)time.TotalSeconds);
        }

        public static ArtemisCoolingStatus CoolingStatus(this IArtemisDLL dll, IntPtr handle) {
            int status;
            int power;
            int minPower;
            int maxPower;
            int setPoint;
            ArtemisError error = dll.CoolingInfo(handle, out status, out power, out minPower, out maxPower, out setPoint);
            // NotImplemented maps to Unknown, and any other failure maps to Error.
            if (error != ArtemisError.OK) {
                if (error == ArtemisError.NotImplemented) {
                    return ArtemisCoolingStatus.Unknown;
                }
                return ArtemisCoolingStatus.Error;
            }
            // Only the bits from position 5 upward are examined. The checks run in order, so the
            // lowest set bit wins: 0x60 becomes 0x03 and returns WarmingUp, 0x40 becomes 0x02 and
            // returns Cooling, and 0x80 also gives Cooling. With none of these bits set, the
            // result is Off.
            status = status >> 5;
            if ((status & 0x01) == 0x01) {
                return ArtemisCoolingStatus.WarmingUp;
            }
            if ((status & 0x02) == 0x02) {
                return ArtemisCoolingStatus.Cooling;
            }
            if ((status & 0x04) == 0x04) {
                return ArtemisCoolingStatus.Cooling;
            }
            return ArtemisCoolingStatus.Off;
        }

        public static bool CoolingPowerPercent(this IArtemisDLL dll, IntPtr handle, out double percent) {
            percent = 0;
            int status;
            int power;
            int minPower;
            int maxPower;
            int setPoint;
            if (dll.CoolingInfo(handle, out status, out power, out minPower, out maxPower, out setPoint) != ArtemisError.OK) {
                return false;
            }
            // Equal limits would make the divisor zero, so the method returns false and leaves
            // percent at 0.
            if (minPower == maxPower) {
                return false;
            }
            // Scales power linearly between the two limits: power 128 with limits 0 and 255 gives
            // about 50.2. A power outside the limits gives a result below 0 or above 100.
            percent = 100.0 * ((double)(power - minPower) / (maxPower - minPower));
            return true;
        }

        public static bool SonySciSetPowerBasedCooling(this IArtemisDLL dll, IntPtr handle, bool isOn) {
            // Passes one of two fixed values to SetCooling, chosen by isOn.
            if (isOn) {
                return dll.SetCooling(handle, 5221.2);
            } else {
                return dll.SetCooling(handle, 5200.65);
            }
        }

        public static ArtemisError CameraSpecificOptionGet<T>(this IArtemisDLL dll, IntPtr handle, ushort id, out T value) {
            // The outputs start at their defaults, so they are set even when the request fails and
            // its error code is returned unchanged.
            value = default(T);
            IArray<byte> bytes;
            ArtemisError error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK) {
                return error;
            }
            // start is a cursor that each Read advances, so values are taken one after another
            // from offset 0. The type argument must match the start of the option's byte layout.
            int start = 0;
            value = BytesHelper.Read<T>(bytes, ref start);
            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2) {
            v1 = default(T1);
            v2 = default(T2);
            IArray<byte> bytes;
            ArtemisError error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK) {
                return error;
            }
            // Same sequential read as the single-value overload: T1 is decoded first, then T2 from
            // where T1 ended.
            int start = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref start);
            v2 = BytesHelper.Read<T2>(bytes, ref start);
            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2, T3>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2, out T3 v3) {
            v1 = default(T1);
            v2 = default(T2);
            v3 = default(T3);
            IArray<byte> bytes;
            ArtemisError error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK) {
                return error;
            }
            // The three type arguments must follow the order and sizes of the option's byte
            // layout.
            int start = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref start);
            v2 = BytesHelper.Read<T2>(bytes, ref start);
            v3 = BytesHelper.Read<T3>(bytes, ref start);
            return error;
        }

        public static ArtemisError CameraSpecificOptionGet<T1, T2, T3, T4>(this IArtemisDLL dll, IntPtr handle, ushort id, out T1 v1, out T2 v2, out T3 v3, out T4 v4) {
            v1 = default(T1);
            v2 = default(T2);
            v3 = default(T3);
            v4 = default(T4);
            IArray<byte> bytes;
            ArtemisError error = dll.CameraSpecificOptionGetData(handle, id, 100, out bytes);
            if (error != ArtemisError.OK) {
                return error;
            }
            // The four values are decoded in parameter order from one shared cursor.
            int start = 0;
            v1 = BytesHelper.Read<T1>(bytes, ref start);
            v2 = BytesHelper.Read<T2>(bytes, ref start);
            v3 = BytesHelper.Read<T3>(bytes, ref start);
            v4 = BytesHelper.Read<T4>(bytes, ref start);
            return error;
        }

        public static ArtemisError CameraSpecificOptionSet<T>(this IArtemisDLL dll, IntPtr handle, ushort id, T value) {
            // The value is encoded into a new array, and that array is sent as the whole option
            // payload.
            SimpleArray<byte> bytes = new SimpleArray<byte>();
            BytesHelper.Add(value, bytes);
            return dll.CameraSpecificOptionSetData(handle, id, bytes);
        }

        public static ArtemisError CameraSpecificOptionSet<T1, T2>(this IArtemisDLL dll, IntPtr handle, ushort id, T1 v1, T2 v2) {
            // Values are appended in argument order, so v1's bytes come before v2's.
            SimpleArray<byte> bytes = new SimpleArray<byte>();
            BytesHelper.Add(v1, bytes);
            BytesHelper.Add(v2, bytes);
            return dll.CameraSpecificOptionSetData(handle, id, bytes);
        }
    }

    public static class ArtemisDLL {
        /// <summary>
        /// Created once when the class is first used, and Direct returns this same instance to
        /// every caller.
        /// </summary>
        private static ArtemisDLLWrapper direct = new ArtemisDLLWrapper();

        public static IArtemisDLL Direct {
            get {
                return direct;
            }
        }
    }
}
