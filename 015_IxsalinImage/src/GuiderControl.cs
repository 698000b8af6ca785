/*
 * Provides three interchangeable guider controls: a no-op one, a holder that forwards to whichever
 * control is currently set, and one that drives guiding through IArtemisDLL using a device handle.
 * The holder keeps its own connection and guiding-availability handlers and re-points them on each
 * Set. Code that took those handlers once therefore keeps seeing the current control's state.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public static class GuiderControls
    {
        /// <summary>
        /// GuiderControls.Empty and GuiderControlEmpty.App are separate no-op instances, and either
        /// can stand in where no guider exists.
        /// </summary>
        private static GuiderControlEmpty empty = new GuiderControlEmpty();

        public static IGuiderControl Empty { get { return empty; } }
    }

    public class GuiderControlEmpty : IGuiderControl
    {
        private static IGuiderControl app = new GuiderControlEmpty();

        public static IGuiderControl App { get { return app; } }

        public GuiderControlEmpty()
        {
        }

        #region IGuiderControl Members

        public IDeviceConnection Connection
        {
            get { return DeviceConnection.Empty; }
        }

        /// <summary>
        /// Guiding is reported as unavailable, and every command below does nothing.
        /// </summary>
        public ISmartHandler<bool> HasGuiderControl
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public void Guide(GuideDirection direction)
        {
        }

        public void GuidePort(int nibble)
        {
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
        }

        public void StopGuiding()
        {
        }

        #endregion
    }
    
    public class GuiderControlHolder : IGuiderControl
    {
        /// <summary>
        /// Holder objects let subscribers keep one reference while Set swaps in another control's
        /// handlers.
        /// </summary>
        private SmartHandlerHolder<bool> hasGuiding;
        private IGuiderControl guidingControl;
        private DeviceConnectionHolder connection;
        
        public GuiderControlHolder()
        {
            connection = new DeviceConnectionHolder();
            hasGuiding = new SmartHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Passing null clears both holders; a control re-points them at its own connection and
        /// guiding flag. Commands sent while no control is set are ignored.
        /// </summary>
        public void Set(IGuiderControl control)
        {
            guidingControl = control;
            if (control == null)
            {
                connection.Clear();
                hasGuiding.Clear();
            }
            else
            {                
                connection.Set(control.Connection);
                hasGuiding.SetHandler(control.HasGuiderControl);
            }
        }

        #region IGuiderControl Members
        public void Guide(GuideDirection direction)
        {
            if (guidingControl != null)
            {
                guidingControl.Guide(direction);
            }
        }

        public void GuidePort(int nibble)
        {
            if (guidingControl != null)
            {
                guidingControl.GuidePort(nibble);
            }
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
            if (guidingControl != null)
            {
                guidingControl.PulseGuide(direction, ms);
            }
        }

        public void StopGuiding()
        {
            if (guidingControl != null)
            {
                guidingControl.StopGuiding();
            }
        }

        public IDeviceConnection Connection
        {
            get { return connection; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return hasGuiding; }
        }
        #endregion
    }

    public class GuiderControl : IGuiderControl
    {
        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasGuiding;
        private DeviceConnection connection;

        public GuiderControl(IArtemisDLL dll)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            hasGuiding = new SmartHandler<bool>(false);
            // The connect and disconnect delegates only change the connection state; they read the
            // connection field when called, after the constructor has assigned it.
            connection = new DeviceConnection(
                delegate
                {
                    connection.SetConnected();
                },
                delegate
                {
                    connection.SetDisconnected();
                });
        }

        /// <summary>
        /// Must be called before any command has effect, because each command returns early while
        /// the handle is IntPtr.Zero or hasGuider is false.
        /// </summary>
        public void SetHandle(IntPtr handle, bool hasGuider)
        {
            this.handle = handle;
            hasGuiding.Value = hasGuider;
        }

        public void Guide(GuideDirection direction)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            if (!hasGuiding.Value)
            {
                return;
            }

            // The direction reaches the DLL as its numeric enum value.
            dll.Guide(handle, (Int32)direction);
        }

        /// <summary>
        /// The nibble is forwarded unchanged; like the other commands, it needs a handle and
        /// guiding support.
        /// </summary>
        public void GuidePort(int nibble)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            if (!hasGuiding.Value)
            {
                return;
            }
            dll.GuidePort(handle, nibble);
        }

        public void PulseGuide(GuideDirection direction, Int32 ms)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            if (!hasGuiding.Value)
            {
                return;
            }

            // ms is passed through unchanged together with the direction's numeric value.
            dll.PulseGuide(handle, (Int32)direction, ms);
        }

        public void StopGuiding()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            if (!hasGuiding.Value)
            {
                return;
            }

            dll.StopGuiding(handle);
        }

        public IDeviceConnection Connection
        {
            get { return connection; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return hasGuiding; }
        }
    }
}
