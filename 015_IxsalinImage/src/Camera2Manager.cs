/*
 * Keeps the list of cameras in step with the devices the Artemis library reports. A repeating task
 * polls the library's refresh count and does work only when that count changes. It first shuts
 * down and removes cameras that are no longer connected. Then it walks device numbers from zero,
 * connects each allowed camera not yet listed, and raises one update. The camera filter decides by
 * type which devices get a full connection, and shutdown stops every camera still held.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class Camera2Manager : ArrayBase<ICamera2, Camera2>, ICamera2Manager
    {
        /// <summary>
        /// Uses CameraFilters.AcceptAll, so every camera type with a readable VID and PID is
        /// allowed.
        /// </summary>
        public Camera2Manager(ITimingHelper timing, string settingsDir, IArtemisDLL artemisDLL):
            this(timing, settingsDir, CameraFilters.AcceptAll, artemisDLL)
        { }

        public Camera2Manager(ITimingHelper timing, string settingsDir, ICameraFilter filter, IArtemisDLL artemisDLL, IFastModeStreamWriter fmsw = null):
            base(timing)
        {
            this.settingsDir = settingsDir;
            cameraFilter = filter;
            this.artemisDLL = artemisDLL;
            this.fmsw = fmsw;

            // Starting at -1 makes the first cycle scan, unless the library itself reports -1.
            refreshDeviceCount = -1;

            AddRepeat(OnCycle, "Camera2Manager-Cycle");
        }

        protected override void DoShutdown()
        {
            // Each camera still in the list is shut down; the list itself is not emptied here.
            foreach (Camera2 camera in this)
            {
                camera.Shutdown();
            }
        }

        private void OnCycle()
        {
            var curRefresh = artemisDLL.RefreshDevicesCount();
            // Nothing has changed since the last scan, so the list is left as is and no update is
            // raised.
            if (refreshDeviceCount == curRefresh)
            {
                return;
            }
            refreshDeviceCount = curRefresh;

            DebugReporter.WriteMessage("CameraManager2::OnCyle - Updating!");
            
            //first check for any disconnects
            //must be done BEFORE connection is attempted
            for (int i = Count - 1; i >= 0; i--)
            {
                // Walking from the end means RemoveAt only shifts items already visited, so no
                // camera is skipped.
                var camera2 = SimpleArray[i];
                // Cameras still connecting are kept even if the connection check fails, so a scan
                // does not remove a camera partway through its connection.
                if (camera2.Status.Value != CameraStatus.Connecting && !camera2.CheckConnected())
                {
                    camera2.Shutdown();
                    RemoveAt(i, false);
                }
            }

            //next enumeate for new cameras
            for (int deviceNumber = 0; true; deviceNumber++)
            {
                try
                {
                    DebugReporter.WriteMessage(string.Format("{0}", deviceNumber));

                    //no device, or not a camera? were done
                    //gets around some issues we had with USB Webcams
                    if (!artemisDLL.DevicePresent(deviceNumber) || !artemisDLL.DeviceIsCamera(deviceNumber))
                    {
                        DebugReporter.WriteMessage(string.Format("{0}\tNot Present or Camera", deviceNumber));
                        // This breaks rather than skips, so device numbers above the first gap or
                        // non-camera are not looked at in this scan.
                        break;
                    }

                    bool quickConnection = false;
                    int vid;
                    int pid;

                    // When VID and PID are readable, the camera type is checked against the
                    // filter, and a disallowed device is skipped before any connection. When they
                    // are not readable, the filter is bypassed and a quick connection is used.
                    if (artemisDLL.DeviceGetVIDPID(deviceNumber, out vid, out pid))
                    {
                        //we need to connect to the camera
                        if (!cameraFilter.AllowCamera(IxsalinCameraTypeHelper.GetType(vid, pid)))
                        {
                            DebugReporter.WriteMessage(string.Format("{0}\tNot Allowed {1:X4} {2:X4}", deviceNumber, vid, pid));
                            continue;
                        }
                    }
                    else
                    {
                        quickConnection = true;
                        DebugReporter.WriteMessage(string.Format("{0}\tCan't get VID and PID", deviceNumber));
                    }

                    DebugReporter.WriteMessage(string.Format("Add Camera: {0} {1:X4} {2:X4}", deviceNumber, vid, pid));

                    IntPtr handle = IntPtr.Zero;

                    if (quickConnection)
                    {
                        handle = artemisDLL.QuickConnect(deviceNumber);
                    }
                    else
                    {
                        handle = artemisDLL.Connect(deviceNumber);
                    }
                   

                    //first ensure its not already added
                    Camera2 existing = SimpleArray.FirstOrDefault(c => c.Handle == handle);
                    // The new handle is compared with those already held, so a device added in an
                    // earlier scan is not added twice.
                    if (existing != null)
                    {
                        Console.WriteLine(string.Format("{0}\tAlready in list", deviceNumber));
                        continue;
                    }

                    var camera = new Camera2(Timing, settingsDir, handle, artemisDLL, null, fmsw);
                    Console.WriteLine(string.Format("{0}\tAdded {1}", deviceNumber, camera.Name.Value));

                    Add(camera, false);
                }
                catch (Exception e)
                {
                    // A failure on one device number is written to the console, and the loop
                    // carries on with the next number.
                    Console.WriteLine("Error");
                    Console.WriteLine(e.ToString());
                }
            }

            // Raised once per scan that ran, after both the removals and the additions.
            FireUpdated();
        }

        public void SetTestBench(ITestBench testBench)
        {
            this.testBench = testBench;
        }

        public ICamera2 EmptyCam { get { return Camera2s.Empty; } }

        //methods/functions/fields
        private int refreshDeviceCount;

        private ICameraFilter cameraFilter;
        private string settingsDir;
        private ITestBench testBench;
        private IArtemisDLL artemisDLL;
        private IFastModeStreamWriter fmsw;
    }
}
