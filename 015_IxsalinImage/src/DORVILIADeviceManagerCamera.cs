/*
 * Keeps a list of the cameras the DORVILIA dll reports and connects the chosen one. Cycle,
 * registered with AddRepeat at an interval of 100, is a state machine. It polls the camera count
 * on a background thread, rebuilds the list with GetSerials on a second thread when the count
 * changes, then reselects a device and disconnects a camera that is no longer listed. The two
 * threads report back through the runCameraCount and GetSerialsRunning flags, which Cycle reads on
 * later passes. OnConnect, the Connect side of the toggle, opens the selected camera and places it
 * in the holder that Camera exposes.
 */
using System;
using System.Linq;
using System.Windows;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public class DORVILIADeviceManagerCamera : ArrayBase<IDevice, Device>, IDeviceManagerCamera
    {
        /// <summary>
        /// Created once in the constructor and reused by every camera-count thread; GetSerials and
        /// OnConnect create their own handles.
        /// </summary>
        private uint tempHandle;
        private bool GetSerialsRunning;
        private bool runCameraCount;
        private int cameraCount;
        private string[] serials;

        private IQSIDLL dll;
        private ITimingHelper timing;
        private IFastModeStreamWriter fmsw;
        private int prevCount;
        /// <summary>
        /// emptyDevice is the "None" entry, put at index 0 each time the list is rebuilt;
        /// savedDevice is a separate instance holding the persisted choice.
        /// </summary>
        private Device emptyDevice;
        private Device savedDevice;
        /// <summary>
        /// Exposed through Camera, so consumers keep one reference while the underlying camera is
        /// set and cleared.
        /// </summary>
        private Camera2Holder camera;
        private string cameraDir;


        public DORVILIADeviceManagerCamera(ITimingHelper timing, string settingsDir, IQSIDLL dll, IFastModeStreamWriter fmsw)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.fmsw = fmsw;
            camera = new Camera2Holder(null);
            cameraDir = System.IO.Path.Combine(settingsDir, "Cameras");
            emptyDevice = new Device(string.Empty, "None", true);
            savedDevice = new Device(string.Empty, "None", true);
            ConnectDisconnectToggle = new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");
            AddSaveFile(savedDevice,
                System.IO.Path.Combine(settingsDir, "DeviceManagerCamera.txt"));
            AddRepeat(Cycle, "DORVILIADeviceManagerCamera", 100);
            SelectedDevice = new SmartHandler<IDevice>(emptyDevice);
            // Starts from the persisted device; SelectOne later swaps it for the list entry with
            // the same serial and name, or for None when nothing matches.
            SelectedDevice.Value = savedDevice;
            prevCount = 0;
            tempHandle = dll.CreateHandle();

        }

        /// <summary>
        /// Runs on its own thread. For each of the first count serials it connects only long enough
        /// to read the model name and then disconnects. A camera that fails to connect is still
        /// listed, with its serial, an empty name and false as third argument.
        /// </summary>
        private void GetSerials(int count)
        {
            GetSerialsRunning = true;
            uint handle = dll.CreateHandle();
            // Sixteen slots of blank strings, passed by ref to AvailableCameras; the entries are
            // then read as serial numbers here and in SelectOne.
            serials = Enumerable.Repeat("                ", 16).ToArray();
            dll.AvailableCameras(handle, ref serials, 16);


            for (int i = 0; i < count; ++i)
            {
                dll.SetSerialNumber(handle, serials[i], 16);
                if (!dll.Connect(handle))
                {
                    Add(new Device(serials[i], string.Empty, false), false);
                    continue;
                }
                string name;
                dll.GetModelName(handle, out name, 68);
                dll.Disconnect(handle);
                Add(new Device(serials[i], name), false);
            }
            dll.ReleaseHandle(handle);
            // Cleared last, after the handle is released, because WaitForSerial moves on as soon
            // as it sees false.
            GetSerialsRunning = false;
        }

        public enum CycleState
        {
            CheckCameraCount,
            WaitForCameraCount,
            StartGetSerial,
            WaitForSerial,
            SelectOne
        }
        public CycleState cycleState = CycleState.CheckCameraCount;

        void Cycle()
        {
            switch (cycleState)
            {
                case CycleState.CheckCameraCount:
                    cameraCount = 0;
                    // Polls every 100 until the count differs from prevCount or 5000 has passed.
                    // For example, unplugging the only camera turns 1 into 0 and ends the loop
                    // early; otherwise it ends after 50 polls with the count unchanged.
                    var cameraCountThread = new System.Threading.Thread(() =>
                    {
                        int limit = 5000;
                        int timeout = 0;
                        do
                        {
                            dll.AvailableCameraCount(tempHandle, out cameraCount);
                            //sleep
                            System.Threading.Thread.Sleep(100);
                            timeout += 100;
                        } while (cameraCount == prevCount && timeout < limit);
                        runCameraCount = true;
                    });
                    cameraCountThread.Start();

                    cycleState = CycleState.WaitForCameraCount;
                    break;
                case CycleState.WaitForCameraCount:
                    if (runCameraCount)
                    {
                        runCameraCount = false;
                        // Only a changed count rebuilds the list. For example, going from 0 to 1
                        // makes the list None plus the new device and rereads the serials; an
                        // unchanged count starts another polling round.
                        if (!(cameraCount == prevCount))
                        {
                            prevCount = cameraCount;
                            Clear(false);
                            Add(emptyDevice, false);
                            cycleState = CycleState.StartGetSerial;
                        }
                        else
                        {
                            cycleState = CycleState.CheckCameraCount;
                        }
                    }
                    break;
                case CycleState.StartGetSerial:
                    // Set here, before the thread starts, so the next WaitForSerial pass cannot
                    // see a stale false and skip ahead.
                    GetSerialsRunning = true;
                    var getSerialsThread = new System.Threading.Thread(() => GetSerials(cameraCount));
                    getSerialsThread.Start();
                    cycleState = CycleState.WaitForSerial;
                    break;
                case CycleState.WaitForSerial:
                    if (GetSerialsRunning)
                        return;
                    cycleState = CycleState.SelectOne;
                    break;
                case CycleState.SelectOne:
                    // Index 0 is always None, so with exactly one camera the lone present device
                    // at index 1 is picked automatically.
                    if (cameraCount == 1 && SimpleArray[1].IsPresent)
                        SelectedDevice.Value = SimpleArray[1];
                    else
                    {
                        var device = SelectedDevice.Value;
                        int count = Count;
                        bool found = false;
                        for (int i = 0; i < count; i++)
                        {
                            if (SimpleArray[i].IsTheSameAs(device.Serial, device.Name))
                            {
                                found = true;
                                SelectedDevice.Value = SimpleArray[i];
                                break;
                            }
                        }
                        if (!found)
                            SelectedDevice.Value = SimpleArray[0];
                    }
                    // A connected camera whose serial is missing from the latest list has gone
                    // away, so it is disconnected.
                    if (camera.Connection.IsConnected.Value)
                    {
                        if (!serials.Contains(camera.SerialNumber.Value))
                            camera.Disconnect();
                    }
                    FireUpdated();
                    cycleState = CycleState.CheckCameraCount;
                    break;
            }
        }


        /// <summary>
        /// Disconnects first and stores the selection in savedDevice before any check, so choosing
        /// None or an absent device is still persisted.
        /// </summary>
        void OnConnect()
        {
            OnDisconnect();
            savedDevice.SetFrom(SelectedDevice.Value);

            if (emptyDevice.IsTheSameAs(SelectedDevice.Value))
                return;

            if (!SelectedDevice.Value.IsPresent)
                return;

            uint handle = dll.CreateHandle();
            string[] serials = Enumerable.Repeat("                ", 16).ToArray();
            dll.AvailableCameras(handle, ref serials, 16);

            // The serial is checked against a fresh list. After a successful Connect the handle is
            // handed to the new DORVILIACamera and not released here; on the other paths it is
            // released.
            if (serials.Contains(SelectedDevice.Value.Serial))
            {
                dll.SetSerialNumber(handle, SelectedDevice.Value.Serial, 16);
                if (!dll.Connect(handle))
                {
                    dll.ReleaseHandle(handle);
                    return;
                }
                camera.Set(new DORVILIACamera(timing, handle, dll, fmsw));
            }
            else
            {
                dll.Disconnect(handle);
                dll.ReleaseHandle(handle);
            }

            
        }

        void OnDisconnect()
        {
            camera.Disconnect();
            camera.Clear();
        }

        void OnConnectOnChange()
        {
            OnDisconnect();
            OnConnect();
        }


        #region properties

        public ISmartToggle ConnectDisconnectToggle { get; private set; }

        public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }

        public ICamera2 Camera { get { return camera; } }

        public ISetableSmartHandler<bool> AllowMockGuider { get; private set; }

        public ISetableSmartHandler<string> MockCameraImage { get; private set; }

        #endregion

    }
}
