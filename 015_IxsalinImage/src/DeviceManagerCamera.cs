using System;
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
    /// <summary>
    /// Keeps a camera list that is refreshed on a repeating cycle from the camera library, and
    /// connects the selected camera into a Camera2Holder. Each rebuilt list starts with a None
    /// entry, then the mock guide camera if allowed, then the saved device marked absent until the
    /// scan finds it. Connecting saves the selection and then does nothing for None, connects the
    /// mock, or scans device indices for a matching name and serial and wraps the returned handle
    /// in a Camera2. With connectOnChange, each new selection disconnects and reconnects at once.
    /// </summary>
    public static class IDeviceManagerCameraExtender
    {
        public static bool SelectedDeviceIsNone(this IDeviceManagerCamera manager)
        {
            IDevice device = manager.SelectedDevice.Value;
            if (device == null)
                return true;
            // A null selection or any device named None counts as none.
            return device.Name == "None";
        }

        /// <summary>
        /// Takes name before serial, the reverse of IsTheSameAs. It selects the first match and
        /// leaves the selection unchanged if nothing matches.
        /// </summary>
        public static void TrySelectDevice(this IDeviceManagerCamera manager, string name, string serial)
        {
            foreach (IDevice device in manager)
                if (device.IsTheSameAs(serial, name))
                {
                    manager.SelectedDevice.Value = device;
                    return;
                }
        }
    }

    public class DeviceManagerCamera : ArrayBase<IDevice, Device>, IDeviceManagerCamera
    {
        ITimingHelper timing;
        IArtemisDLL dll;
        /// <summary>
        /// Starts at -1 so that the first Cycle always rebuilds the list.
        /// </summary>
        int refreshDeviceCount;
        bool hasGuideCamera;
        Device emptyDevice;
        /// <summary>
        /// Registered with AddSaveFile and overwritten on every connect, so it holds the last
        /// chosen device.
        /// </summary>
        Device savedDevice;
        Device guideCameraDevice;
        Camera2Holder camera;
        Mock.GuideCameraMock guideCameraMock;
        string cameraDir;
        bool connectOnChange;
        IFastModeStreamWriter fmsw;

        public DeviceManagerCamera(ITimingHelper timing, string settingsDir, IArtemisDLL dll, bool connectOnChange = false,
            IFastModeStreamWriter fmsw = null)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.connectOnChange = connectOnChange;
            this.fmsw = fmsw;
            this.refreshDeviceCount = -1;
            this.hasGuideCamera = false;
            this.camera = new Camera2Holder();
            this.cameraDir = Path.Combine(settingsDir, "Cameras");

            emptyDevice = new Device(string.Empty, "None", true);
            savedDevice = new Device(string.Empty, "None", true);
            guideCameraDevice = new Device(string.Empty, "MockGuideCamera", true);
            guideCameraMock = new Mock.GuideCameraMock(timing, string.Empty);


            AllowMockGuider = new SmartHandler<bool>(false);
            ConnectDisconnectToggle = new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");
            AddSaveFile(savedDevice, Path.Combine(settingsDir, "DeviceManagerCamera.txt"), true);
            AddRepeat(Cycle, "DeviceManagerCamera");

            SelectedDevice = new SmartHandler<IDevice>(emptyDevice);
            // The saved device object itself is selected here; Cycle later swaps it for the
            // matching list entry.
            SelectedDevice.Value = savedDevice;

            if (connectOnChange)
                AddListen(SelectedDevice, OnConnectOnChange, false);
            
        }

        private void Cycle()
        {
            int count = dll.RefreshDevicesCount();
            // The list is rebuilt only when the library's device count or the mock-guider setting
            // has changed.
            if (refreshDeviceCount == count && hasGuideCamera == AllowMockGuider.Value)
                return;

            refreshDeviceCount = count;
            hasGuideCamera = AllowMockGuider.Value;
            Clear(false);
            Add(emptyDevice, false);
            if (hasGuideCamera)
                Add(new Device(guideCameraDevice.Serial, guideCameraDevice.Name), false);


            Device savedDeviceAdd = null;
            // A saved real device is listed as absent first, so it stays selectable even while
            // unplugged.
            if (!savedDevice.IsTheSameAs(emptyDevice) &&
                !savedDevice.IsTheSameAs(guideCameraDevice))
            {
                savedDevice.IsPresent = false;
                savedDeviceAdd  = Add( new Device(savedDevice.Serial, savedDevice.Name, false), true);
            }

            // Device indices are scanned until the first index that is not present. Non-cameras
            // and devices whose name or serial cannot be read are skipped.
            int i = -1;
            while (true)
            {
                i++;
                if (!dll.DevicePresent(i))
                    break;

                if (!dll.DeviceIsCamera(i))
                    continue;

                string name;
                if (!dll.DeviceName(i, out name))
                    continue;

                string serialNumber = string.Empty;
                if (!dll.DeviceSerial(i, out serialNumber))
                    continue;

                // If the scan finds the saved device, its existing entry is marked present instead
                // of being added a second time.
                if (savedDeviceAdd != null && savedDeviceAdd.IsTheSameAs(serialNumber, name))
                    savedDeviceAdd.IsPresent = true;
                else
                    Add(new Device(serialNumber, name), false);
            }

            // The selection is moved to the matching entry in the new list so it refers to a
            // current object. If nothing matches, the old selection is kept.
            IDevice selected = this.SelectedDevice.Value;
            int j;
            int len = Count;
            for (j = 0; j < len; j++)
            {
                if (SimpleArray[j].IsTheSameAs(selected.Serial, selected.Name))
                {
                    SelectedDevice.Value = SimpleArray[j];
                    break;
                }
            }
            FireUpdated();
        }

        private void OnConnect()
        {
            // The selection is saved before the checks, so choosing None is remembered too.
            savedDevice.SetFrom(SelectedDevice.Value);
            if (emptyDevice.IsTheSameAs(SelectedDevice.Value))
                return;

            if (guideCameraDevice.IsTheSameAs(SelectedDevice.Value))
            {
                guideCameraMock.Connect();
                // The mock's image rate is set to 2 pixels per second before it is handed to the
                // holder.
                guideCameraMock.Settings.PixelsPerSecond.Value.Value = 2;
                camera.Set(guideCameraMock);
                return;
            }

            int i = -1;
            while (true)
            {
                i++;
                if (!dll.DevicePresent(i))
                    break;

                if (!dll.DeviceIsCamera(i))
                    continue;

                string name;
                if (!dll.DeviceName(i, out name))
                    continue;

                string serialNumber = string.Empty;
                if (!dll.DeviceSerial(i, out serialNumber))
                    continue;

                // The same index scan as in Cycle, but it stops at the first device whose name and
                // serial match the selection.
                if (!SelectedDevice.Value.IsTheSameAs(serialNumber, name))
                    continue;

                IntPtr handle = dll.Connect(i);

                camera.Set(AddChild(new Camera2(timing, cameraDir, handle, dll, fmsw: fmsw)));
                return;
            }
            // If no matching device is found, the holder gets the empty camera instead of keeping
            // the old one.
            camera.Set(Camera2s.Empty);
        }

        private void OnDisconnect()
        {
            // The camera is disconnected before being detached from the holder.
            camera.Disconnect();
            camera.Clear();
        }

        private void OnConnectOnChange()
        {
            OnDisconnect();
            OnConnect();
        }

        public ISmartToggle ConnectDisconnectToggle { get; private set; }
        public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }
        public ICamera2 Camera { get { return camera; } }



        public ISetableSmartHandler<bool> AllowMockGuider{ get; private set; }
        /// <summary>
        /// Exposes the mock guide camera's image file setting.
        /// </summary>
        public ISetableSmartHandler<string> MockCameraImage
        {
            get { return guideCameraMock.Settings.ImageFile; }
        }
    }
}
