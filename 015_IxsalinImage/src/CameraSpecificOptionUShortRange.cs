/*
 * Exposes one camera-specific option of an Artemis camera handle as an integer range with a
 * current value. SetHandle checks whether the option exists and clears the range if it does not.
 * Otherwise it reads min, max and current and copies them into the range holder. Changes to the
 * range's inner value reach SendValue, which writes them to the camera unless no handle is set or
 * SetHandle is in progress.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionUShortRange : BaseListener, ICameraSpecificOptionUShortRange
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private SmartRangeIntHolder value;
        private bool isUpdating;

        public CameraSpecificOptionUShortRange(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.value = new SmartRangeIntHolder();

            // The listener is attached to the inner value handler of the range, so SendValue fires
            // on changes to the current position, not on replacement of min or max.
            this.AddListen(this.Value.Value, SendValue);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            this.hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, this.id);

            this.isUpdating = true;
            if (!this.hasOption.Value)
            {
                this.value.Clear();
            }
            else
            {
                ushort min;
                ushort max;
                ushort current;
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out min, out max, out current) == ArtemisError.OK)
                {
                    // For example, min 0, max 10 and current 4 give a linear range from 0 to 10
                    // positioned at 4.
                    this.value.SetFrom(SmartRangeInt.CreateLinear(min, max, current));
                }
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            // isUpdating blocks the echo of values just read in SetHandle back to the camera.
            if (this.handle == IntPtr.Zero || this.isUpdating)
            {
                return;
            }
            this.artemisDLL.CameraSpecificOptionSet(this.handle, this.id, this.Value.Value.Value);
        }


        #region ICameraSpecificOptionUShortRange

        public ISmartHandler<bool> HasOption 
        {
            get { return this.hasOption; }
        }

        public ISmartRangeInt Value 
        {
            get { return this.value; }
        }

        #endregion ICameraSpecificOptionUShortRange
    }
}
