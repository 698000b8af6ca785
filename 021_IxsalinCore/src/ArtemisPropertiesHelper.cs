/*
 * Answers yes/no questions about a camera's features by masking the Cameraflags value of an
 * ArtemisPropertiesWrapper with one constant per feature. Each public method only chooses its
 * constant and forwards to HasValue.
 */
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public class ArtemisPropertiesHelper
    {
        /// <summary>
        /// Each constant is a distinct power of two, so each has its own bit of Cameraflags and
        /// each can be tested on its own.
        /// </summary>
        const int FIFO = 1; // FIFO on board
        const int EXT_TRIGGER = 2; // External Trigger
        const int PREVIEW = 4; // Preview Mode
        const int SUBSAMPLE = 8; // SubSample
        const int HAS_SHUTTER = 16; // Shutter
        const int HAS_GUIDE_PORT = 32; // Autoguide port on rear
        const int HAS_GPIO = 64; // Camera GPIO
        const int HAS_WINDOW_HEATER = 128; // Camera has window heater
        const int HAS_EIGHT_BIT_MODE = 256; // Camera can produce 8 bit images
        const int HAS_OVERLAP_MODE = 512; // Camera has overlap mode
        const int HAS_FILTERWHEEL = 1024; // Camera has filterwheel

        /// <summary>
        /// These methods take the wrapper, not ArtemisProperties, so the flags come from the
        /// wrapper's Cameraflags value.
        /// </summary>
        public static bool HasFIFO(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, FIFO);
        }
        public static bool HasExtTrigger(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, EXT_TRIGGER);
        }
        public static bool HasPreview(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, PREVIEW);
        }
        public static bool HasSubSample(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, SUBSAMPLE);
        }
        public static bool HasShutter(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_SHUTTER);
        }
        public static bool HasGuidePort(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_GUIDE_PORT);
        }
        public static bool HasGPIO(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_GPIO);
        }
        public static bool HasWindowHeater(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_WINDOW_HEATER);
        }
        public static bool HasEightBitMode(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_EIGHT_BIT_MODE);
        }
        public static bool HasOverlapMode(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_OVERLAP_MODE);
        }
        public static bool HasFilterWheel(ArtemisPropertiesWrapper wrapper)
        {
            return HasValue(wrapper, HAS_FILTERWHEEL);
        }


        /// <summary>
        /// Returns true only when every bit of value is set in Cameraflags; for the single-bit
        /// constants, that means that one bit is set. Example: Cameraflags 48 (32 + 16) gives true
        /// for HAS_GUIDE_PORT and HAS_SHUTTER, and false for FIFO, because 48 &amp; 1 is 0.
        /// </summary>
        private static bool HasValue(ArtemisPropertiesWrapper wrapper, int value)
        {
            return (wrapper.Cameraflags & value) == value;
        }
    }
}
