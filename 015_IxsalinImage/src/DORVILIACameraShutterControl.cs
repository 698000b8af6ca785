/*
 * Wraps shutter support for the camera. SetHandle asks the DLL whether a shutter exists. If it
 * does, OpenCloseShutter becomes a toggle whose Open and Close actions call ManualShutterOpen with
 * true and false. Otherwise the toggle holder gets a plain toggle labelled Off. Shutter speed is
 * not supported: its flag is always false and its value starts null. Until SetHandle runs,
 * HasShutterControl reports false and the toggle is the initial Off toggle.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraShutterControl : ICameraShutterControl
    {
        private Core.DORVILIA.IQSIDLL dll;
        private uint handle;

        private SmartHandler<Boolean> hasShutterControl;
        private SmartToggleHolder openCloseShutter;

        private SmartHandler<Boolean> hasShutterSpeed;
        private SmartHandler<Int32?> shutterSpeed;

        public DORVILIACameraShutterControl(Core.DORVILIA.IQSIDLL dll)
        {
            this.dll = dll;

            this.hasShutterControl = new SmartHandler<Boolean>(false);
            this.openCloseShutter = new SmartToggleHolder(new SmartToggle("Off"));

            this.hasShutterSpeed = new SmartHandler<Boolean>(false);
            this.shutterSpeed = new SmartHandler<Int32?>(null);

            // The action is tied to hasShutterSpeed, so its availability follows that flag.
            this.SetShutterSpeed = new SmartAction(this.OnSetShutterSpeed, this.hasShutterSpeed);
        }

        /// <summary>
        /// Must be called before HasShutterControl is read for a real answer. The camera calls it
        /// before setting up its dark-mode control.
        /// </summary>
        public void SetHandle(uint handle)
        {
            this.handle = handle;

            Boolean shutter;
            dll.GetHasShutter(handle, out shutter);
            this.hasShutterControl.Value = shutter;

            if (this.hasShutterControl.Value)
            {
                // The delegates capture the handle passed to this call, so the toggle keeps using
                // that handle.
                this.openCloseShutter.Set(new SmartToggle(delegate()
                {
                    dll.ManualShutterOpen(handle, true);
                }, "Open", delegate()
                {
                    dll.ManualShutterOpen(handle, false);
                }, "Close"));
            }
            else
            {
                this.openCloseShutter.Set(new SmartToggleHolder(new SmartToggle("Off")));
            }
            // Shutter speed is reported as unavailable for every camera, whether or not it has a
            // shutter.
            this.hasShutterSpeed.Value = false;
        }

        private void OnSetShutterSpeed()
        {
        }
        #region Implementation of ICameraShutterControl
        public ISmartHandler<Boolean> HasShutterControl
        {
            get
            {
                return this.hasShutterControl;
            }
        }

        public ISmartToggle OpenCloseShutter
        {
            get
            {
                return this.openCloseShutter;
            }
        }

        public ISmartHandler<Boolean> HasSetShutterSpeed
        {
            get
            {
                return this.hasShutterSpeed;
            }
        }

        public ISetableSmartHandler<Int32?> ShutterSpeed
        {
            get
            {
                return this.shutterSpeed;
            }
        }

        public ISmartAction SetShutterSpeed
        {
            get;
            private set;
        }
        #endregion
    }
}
