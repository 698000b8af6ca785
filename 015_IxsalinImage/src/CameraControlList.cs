/*
 * Creates, tracks and shuts down camera controls for a shared ICameraListManager, keeping plain
 * and real controls in separate dictionaries keyed by control ID. Assigning a camera by serial
 * number releases the control's previous camera from the list, then asks the list for the new one.
 * When the list reports a change in available cameras, plain controls whose camera has gone are
 * switched to the list's None entry.
 */
using System.Collections.Generic;
using System.Linq;
using ArtemisDLL.NET;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraControlList : BaseListener, ICameraControlListManager
    {
        private ITimingHelper timing;

        private ICameraListManager cameraList;

        private Dictionary<int, ICameraControl> controls;
        private Dictionary<int, IRealCameraControl> realControls;

        public CameraControlList(ITimingHelper timing, ICameraListManager cameraList)
        {
            this.timing = timing;
            this.cameraList = cameraList;
            controls = new Dictionary<int, ICameraControl>();

            realControls = new Dictionary<int, IRealCameraControl>();

            // Subscribed for the object's lifetime; DoShutdown removes the handler before shutting
            // the controls down.
            cameraList.AvailableCamerasChanged += OnAvailableCamerasChanged;
        }

        protected override void DoShutdown()
        {
            // Unsubscribing first keeps camera-list changes from reaching controls that are being
            // shut down.
            cameraList.AvailableCamerasChanged -= OnAvailableCamerasChanged;

            foreach (ICameraControl control in controls.Values)
            {
                control.Shutdown();
            }

            foreach (IRealCameraControl control in realControls.Values)
            {
                control.Shutdown();
            }
        }

        private void OnAvailableCamerasChanged()
        {
            // Only plain controls are checked; real controls are not examined here.
            foreach (ICameraControl control in controls.Values)
            {
                var camera = cameraList.AvailableCameras.FirstOrDefault(a => a.SerialNumber == control.CameraSerialNumber.Value);

                if (camera == null)
                {
                    //camera is no longer attached, change to nothing
                    SetCamera(control, cameraList.None.SerialNumber);
                }
            }
        }

        #region ICameraControlList Members

        public ICameraControl CreateCameraControl()
        {
            ICameraControl control = new CameraControl(timing);
            // IDs come from the instance counter in CameraControlBase, so each new control brings
            // a key not yet in the dictionary.
            controls.Add(control.ID, control);
            return control;
        }

        public IRealCameraControl CreateRealCameraControl()
        {
            RealCameraControl control = new RealCameraControl(timing);
            realControls.Add(control.ID, control);
            return control;
        }

        public bool RemoveCameraControl(ICameraControl control)
        {
            // Matches by ID, so the control passed in only needs the same ID as one created here.
            ICameraControl toRemove = controls.Values.FirstOrDefault(c => c.ID == control.ID);

            if (toRemove == null) return false;

            toRemove.Shutdown();
            // Controls made by CreateRealCameraControl are not in this dictionary, so for them the
            // method returns false.
            return controls.Remove(control.ID);
        }

        public bool SetCamera(ICameraControl control, string serialNumber)
        {
            ICamera currentCamera = control.Camera.Value;
            // If the control already has that camera, this reports success without touching the
            // list.
            if (currentCamera != null && currentCamera.SerialNumber == serialNumber) return true;

            ICameraControl type = controls.Values.FirstOrDefault(c => c.ID == control.ID);

            if (type == null) return false;

            // The control's current camera is released by serial number before the new one is
            // created.
            cameraList.RemoveCamera(type.CameraSerialNumber.Value);

            IControllableCamera camera = cameraList.CreateCamera(serialNumber);
            type.SetCamera(camera);

            return true;
        }

        public bool SetRealCamera(IRealCameraControl control, string serialNumber)
        {
            IRealCamera currentCamera = control.Camera.Value;
            if (currentCamera != null && currentCamera.SerialNumber == serialNumber) return true;

            IRealCameraControl type = realControls.Values.FirstOrDefault(c => c.ID == control.ID);

            if (type == null) return false;

            ICamera cam = type.Camera.Value;
            // Unlike SetCamera, the release is skipped when the control has no camera.
            if (cam != null) cameraList.RemoveCamera(cam.SerialNumber);

            IRealCamera camera = cameraList.CreateRealCamera(serialNumber);
            type.SetCamera(camera);

            return true;
        }

        #endregion
    }
}
