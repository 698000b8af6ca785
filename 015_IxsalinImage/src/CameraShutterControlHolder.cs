/*
 * Declares the shutter control members as privately settable properties on top of BaseHolder; its
 * own constructor assigns none of them.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraShutterControlHolder : BaseHolder, ICameraShutterControl
    {
        public CameraShutterControlHolder()
        {
        }

        public ISmartHandler<bool> HasShutterControl { get; private set; }
        public ISmartToggle OpenCloseShutter { get; private set; }

        public ISmartHandler<bool> HasSetShutterSpeed { get; private set; }
        public ISetableSmartHandler<int?> ShutterSpeed { get; private set; }
        public ISmartAction SetShutterSpeed { get; private set; }
    }
}
