/*
 * Presents one fixed dark-mode control whose CanControl and DarkMode forward to the
 * IDarkModeControl last passed to Set. Callers can bind to it once while the underlying device
 * control is swapped or removed.
 */
using Ixsalin.Core;
using System.Linq.Expressions;
using System.Management;


namespace Ixsalin.Image
{
    public class DarkModeControlHolder : IDarkModeControl

    {
        SmartHandlerHolder<bool> canControl;
        SmartSettableHandlerHolder<bool> darkMode;

        public DarkModeControlHolder()
        {
            canControl = new SmartHandlerHolder<bool>();
            darkMode = new SmartSettableHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IDarkModeControl control)
        {
            // A null control, which is what Clear passes, detaches both holders from any control.
            // darkMode was created with false as its value.
            if (control == null)
            {
                canControl.Clear();
                darkMode.Clear();
                return;
            }

            canControl.SetHandler(control.CanControl);
            darkMode.SetHandler(control.DarkMode);
        }

        public ISmartHandler<bool> CanControl
        {
            get { return canControl; }
        }

        public ISetableSmartHandler<bool> DarkMode
        {
            get { return darkMode; }
        }

    }
}
