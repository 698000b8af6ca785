using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image.DORVILIA
{
    /// <summary>
    /// A device manager filter wheel for getting
    /// DORVILIA camera with the inbuilt filter wheel functionality.
    /// </summary>
    public class DORVILIADeviceManagerFilterWheel : ArrayBase<IDevice, Device>, IDeviceManagerFilterWheel
    {
        #region variables

        private uint tempHandle;
        private int prevCount;
        private bool connectOnChange;
        private ITimingHelper timing;
        private IQSIDLL dll;
        private uint handle;
        private bool handleOpen;

        private Device emptyDevice;
        private Device savedDevice;

        private FilterWheelHolder filterWheel;

        #endregion

        #region construct

        /// <summary>
        /// Constructs a DORVILIADeviceManager using the given ITimingHelper, IQSIDLL,
        /// filename and directory for the settings,
        /// and optional parameters allowing the device to connect on
        /// the selected device changing.
        /// </summary>
        /// <param name="timing">An ITimingHelper</param>
        /// <param name="settingsDir">A string containing the directory for the settings file</param>
        /// <param name="dll">An IQSIDLL</param>
        /// <param name="connectOnChange">A boolean value indicating if to automatically connect and disconnect on
        /// device change</param>
        public DORVILIADeviceManagerFilterWheel(ITimingHelper timing, string settingsDir, IQSIDLL dll, bool connectOnChange = false, bool allowInternal = false)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.connectOnChange = connectOnChange;

            filterWheel = new FilterWheelHolder(null);

            //create the device
            emptyDevice = new Device(string.Empty, "None", true);
            savedDevice = new Device(string.Empty, "None", true);

            //setup objects
            ConnectDisconnectToggle = new SmartToggle(
                OnConnect, "Connect", OnDisconnect, "Disconnect");

            //add to save file
            AddSaveFile(savedDevice, System.IO.Path.Combine(
                settingsDir, "DeviceManagerFilterWheel.txt"), true, null, null);

            //setup repeat
            AddRepeat(Cycle, "DeviceManagerFilterWheel");

            //setup the selected device
            SelectedDevice = new SmartHandler<IDevice>(emptyDevice);
            SelectedDevice.Value = savedDevice;

            if (connectOnChange)
            {
                AddListen(SelectedDevice, OnConnectOnChange, false);
            }

            //no point having an event since we take data from the CameraDevice itself!

            prevCount = -1;

            tempHandle = dll.CreateHandle();
        }

        #endregion

        #region implementation of IDeviceManager and extras

        ///<summary>
        ///Shutdown called when the array is destroyed
        ///</summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();

            //release hardware device
            OnDisconnect();

            dll.ReleaseHandle(tempHandle);
        }

        /// <summary>
        /// Cycles the manager by checking with the DORVILIA dll
        /// to see what is available.
        /// </summary>
        private void Cycle()
        {
            int count;

            //get count
            dll.AvailableCameraCount(tempHandle, out count);
            //check
            if (count == prevCount)
            {
                return;
            }

            //set
            prevCount = count;

            //clear the array but don't fire events
            Clear(false);

            //add dummy device
            Add(emptyDevice, false);

            Device tempDev = null;

            // for if the current device is no longer present!
            if (!savedDevice.IsTheSameAs(emptyDevice))
            {
                savedDevice.IsPresent = false;

                //setup as the saved device
                tempDev = Add(new Device(savedDevice.Serial, savedDevice.Name, false), true);
            }

            for (int i = 0; i < count; i++)
            {
                //create the handle
                uint handle = dll.CreateHandle();
                string[] cameras = Enumerable.Repeat("", 16).ToArray();
                //get the cameras
                dll.AvailableCameras(handle, ref cameras, 16);

                //use this camera
                dll.SetSerialNumber(handle, cameras[i], 16);
                dll.Connect(handle);

                //get the name
                string name;
                dll.GetModelName(handle, out name, 68);
                dll.Disconnect(handle);
                dll.ReleaseHandle(handle);

                // if we already added this device
                // then don't add again - only change the isPresent flag!
                if (tempDev != null && tempDev.IsTheSameAs(cameras[i], name))
                {
                    tempDev.IsPresent = true;
                }
                else
                {
                    //create object
                    Add(new Device(cameras[i], name), false);
                }
            }

            var dev = SelectedDevice.Value;
            int lenA = Count;
            for (int i = 0; i < lenA; i++)
            {
                if (SimpleArray[i].IsTheSameAs(dev.Serial, dev.Name))
                {
                    SelectedDevice.Value = SimpleArray[i];
                    break;
                }
            }

            //not really required since Repeat does with Clear & Add, but this is here to show how it should be used!
            FireUpdated();
        }

        /// <summary>
        /// Called when we want to connect.
        /// </summary>
        private void OnConnect()
        {
            var obj = SelectedDevice.Value;

            savedDevice.SetFrom(obj);        //save as saved

            //connect if we are not the same as empty device
            if (emptyDevice.IsTheSameAs(obj))
            {
                return;
            }

            for (int i = 0; i < prevCount; i++)
            {
                //create the handle
                handle = dll.CreateHandle();
                string[] cameras = Enumerable.Repeat("", 16).ToArray();
                //get the cameras
                dll.AvailableCameras(handle, ref cameras, 16);

                //use this camera
                dll.SetSerialNumber(handle, cameras[i], 16);
                dll.Connect(handle);

                //get the name
                string name;
                dll.GetModelName(handle, out name, 68);

                //connect if the right one
                if (SelectedDevice.Value.IsTheSameAs(cameras[i], name))
                {
                    var iFilter = new DORVILIAInternalFilterWheel(timing, dll);
                    iFilter.Set(handle, name, cameras[i], true);
                    filterWheel.Set(iFilter);
                    handleOpen = true;
                    break;
                }
                else
                {
                    dll.Disconnect(handle);
                    dll.ReleaseHandle(handle);
                    filterWheel.Set(FilterWheelEmpty.Empty);
                }
            }
        }

        /// <summary>
        /// Called when we want to disconnect.
        /// </summary>
        private void OnDisconnect()
        {
            filterWheel.Connection.ConnectToggle.DoOff();

            filterWheel.Clear();

            if (handleOpen)
            {
                dll.Disconnect(handle);
                dll.ReleaseHandle(handle);
                handleOpen = false;
            }
        }

        /// <summary>
        /// Used to connect and disconnect when the
        /// selected device is changed.
        /// </summary>
        private void OnConnectOnChange()
        {
            OnDisconnect();
            OnConnect();
        }

        #endregion

        #region IDeviceManagerFilterWheel Members

        /// <summary>
        /// Gets the connection toggle.
        /// </summary>
        public ISmartToggle ConnectDisconnectToggle { get; private set; }

        /// <summary>
        /// Gets teh selected device.
        /// </summary>
        public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }

        /// <summary>
        /// Gets the filter wheel.
        /// </summary>
        public IFilterWheel FilterWheel { get { return filterWheel; } }

        #endregion
    }
}
