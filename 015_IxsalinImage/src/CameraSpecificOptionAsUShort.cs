/*
 * Wraps one camera option, identified by a ushort id, as a typed value. The two supplied functions
 * do the conversion: converter turns the camera's raw ushort into T when reading, and convertBack
 * turns T into a ushort when writing. SetHandle must be called before values mean anything; it
 * records the handle, checks whether the camera has the option and loads the current value. Later
 * changes to Value are written to the camera through the listener added in the constructor.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;
    using System;

    public class CameraSpecificOptionAsUShort<T> : SmartHandler<T>, ICameraSpecificOptions<T>
    {
        private IArtemisDLL dll;
        private ushort id;
        private IntPtr handle;
        private SmartHandler<bool> hasOption;
        private Func<ushort, T> converter;
        private Func<T, ushort> convertBack;

        public CameraSpecificOptionAsUShort(ushort id, Func<ushort, T> converter, Func<T, ushort> convertBack, IArtemisDLL dll)
        {
            this.dll = dll;
            this.id = id;
            this.converter = converter;
            this.convertBack = convertBack;
            this.hasOption = new SmartHandler<bool>(false);

            // send it when we modify the value!
            base.AddListen(this, SendValue, false);
        }

        #region ICameraSpecific Members

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;

            hasOption.Value = dll.HasCameraSpecificOption(handle, id);
            if (!hasOption.Value)
            {
                Value = default(T);
                return;
            }

            ushort gain;
            // If the read fails, Value keeps whatever it held before, while HasOption still
            // reports true.
            if(dll.CameraSpecificOptionGet(handle, id, out gain) == ArtemisError.OK)
            {
                Value = converter(gain);
            }
        }

        private void SendValue()
        {
            dll.CameraSpecificOptionSet(handle, id, convertBack(Value));
        }

        public ISmartHandler<bool> HasOption { get { return hasOption; } }

        #endregion
    }
}
