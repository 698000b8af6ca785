/*
 * A float range bound to one camera option, read once in the constructor from the given handle and
 * id.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class CameraSpecificRangeFloat : SmartHandlerRange<float>, ICameraSpecificRange<float>
    {
        private SmartHandler<bool> hasRange;

        public CameraSpecificRangeFloat(IntPtr handle, ushort id, IArtemisDLL artemisDLL)
            : base(0, 0, 0)
        {
            hasRange = new SmartHandler<bool>(artemisDLL.HasCameraSpecificOption(handle, id));

            // Without the option, the range stays at 0..0 with value 0 and no listener is
            // attached, so changes are never sent to the camera.
            if (!hasRange.Value)
                return;

            float min, max, value;
            if (artemisDLL.CameraSpecificOptionGet(handle, id, out min, out max, out value) == ArtemisError.OK)
            {
                Set(min, max, value);
            }
            // The listener is attached even when the read failed. It captures the constructor's
            // handle and id, so every later change to Value goes to that same camera option.
            base.AddListen(this, () => artemisDLL.CameraSpecificOptionSet(handle, id, Value), false);
        }

        public ISmartHandler<bool> HasRange
        {
            get { return hasRange; }
        }
    }
}
