/*
 * Holds a dark-mode flag that can only change while the current device has a shutter. SetHandle
 * stores the device handle and turns control on or off. A listener on DarkMode sends each new
 * value through SetDarkMode, which ignores it while control is off.
 */
using Ixsalin.Core.DORVILIA;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIADarkModeControl : BaseListener, IDarkModeControl
    {
        IQSIDLL dll;
        uint handle;
        SmartHandler<bool> canControl;

        public DORVILIADarkModeControl(IQSIDLL dll)
        {
            this.dll = dll;
            this.handle = 0;
            this.canControl = new SmartHandler<bool>(false);
            this.DarkMode = new SmartHandler<bool>(false);

            AddListen<bool>(DarkMode, SetDarkMode, false);
        }

        public void SetHandle(uint handle, bool hasShutter)
        {
            this.handle = handle;
            // Without a shutter, control is turned off before dark mode is reset. The listener's
            // call to SetDarkMode then returns straight away.
            if (!hasShutter)
            {
                canControl.Value = false;
                DarkMode.Value = false;
            }
            else
            {
                // With a shutter, dark mode is reset to off first, and only then is control turned
                // on.
                DarkMode.Value = false;
                canControl.Value = true;
            }
        }

        private void SetDarkMode(bool value)
        {
            if (!canControl.Value)
                return;

            DarkMode.Value = value;
        }

        public ISmartHandler<bool> CanControl
        {
            get { return canControl; }
        }

        public ISetableSmartHandler<bool> DarkMode { get; private set; }
    }
}
