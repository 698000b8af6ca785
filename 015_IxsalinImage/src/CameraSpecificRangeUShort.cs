/*
 * A ushort range for one camera option id that is pointed at a camera later. SetHandle stores the
 * handle, records whether the camera has the option, and loads its min, max and current value.
 * Every later change to Value is written to the camera through the listener added in the
 * constructor, using the most recently set handle.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;
    using System;

    public class CameraSpecificRangeUShort : SmartHandlerRange<ushort>, ICameraSpecificRange<ushort>
    {
        private ushort id;
        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasRange;

        public CameraSpecificRangeUShort(ushort id, IArtemisDLL dll)
            : base(0, 0, 0)
        {
            this.id = id;
            this.dll = dll;
            this.hasRange = new SmartHandler<bool>(false);

            // send it when we modify the value!
            base.AddListen(this, OnSetValue, false);
        }

        #region ICameraSpecificRangeHolder Members

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            hasRange.Value = dll.HasCameraSpecificOption(handle, id);

            // When the option is missing, the previous min, max and value are kept rather than
            // reset.
            if (!hasRange.Value)
                return;

            ushort min, max, value;
            if (dll.CameraSpecificOptionGet(handle, id, out min, out max, out value) == ArtemisError.OK)
            {
                Set(min, max, value);
            }
        }

        private void OnSetValue()
        {
            dll.CameraSpecificOptionSet(handle, id, Value);
        }

        #endregion

        #region ICameraSpecificRange<ushort> Members

        public ISmartHandler<bool> HasRange
        {
            get { return hasRange; }
        }

        #endregion
    }
}
