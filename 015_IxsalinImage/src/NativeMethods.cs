namespace Ixsalin.Runtime
{
    /// <summary>
    /// The values of the camera library's option enumerations that the camera-specific options name.
    /// </summary>
    public static class NativeMethods
    {
        public enum GOPresetModes
        {
            CUSTOM_GAIN_OFFSET,
            LOW_GAIN,
            MED_GAIN,
            HIGH_GAIN
        }

        public enum ExposeSpeeds
        {
            AUTO,
            FAST,
            NORMAL,
            POWERSAVE
        }

        public enum ReadoutModes
        {
            LOWEST_NOISE,
            LOW_NOISE,
            PREVIEW
        }
    }
}
