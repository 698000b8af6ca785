/*
 * Implements the shutter control contract for a camera with no shutter. Both capability flags
 * return SmartHandler.AlwaysFalse and SetShutterSpeed returns SmartAction.Empty. The toggle and
 * speed handlers are built once and start at "Off" and null.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraShutterControlEmpty : ICameraShutterControl
    {
        public CameraShutterControlEmpty()
        {
            OpenCloseShutter = new SmartToggle("Off");
            // The speed is nullable, so its initial value here is null rather than a speed.
            ShutterSpeed = new SmartHandler<int?>(null);
        }


        public ISmartHandler<bool> HasShutterControl
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISmartToggle OpenCloseShutter { get; private set; }


        public ISmartHandler<bool> HasSetShutterSpeed
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISetableSmartHandler<int?> ShutterSpeed { get; private set; }

        public ISmartAction SetShutterSpeed
        {
            get
            {
                return SmartAction.Empty;
            }
        }
    }
}
