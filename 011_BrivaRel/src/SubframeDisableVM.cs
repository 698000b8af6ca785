/*
 * Lets the user edit the subframe and reset it to full frame, but locks the X, Y, Width and Height
 * fields while the camera runs a live stream at speed Fast.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace BrivaRel
{
    public class SubframeDisableVM : VMBaseCore
    {
        #region Members
        private ICamera2 camera;
        private SmartHandler<bool> fastModeSettingsEnabled;
        #endregion

        public SubframeDisableVM(ISubframe subframe, ICamera2 camera)
            : base()
        {
            this.camera = camera;
            Settings = new SettingsEditor(subframe, true);
            SetFullFrame = subframe.SetFullFrame;
            // One shared flag gates all four fields. It starts true, so the fields stay editable
            // until the first status change.
            fastModeSettingsEnabled = new SmartHandler<bool>(true);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => subframe.X), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => subframe.Y), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => subframe.Width), fastModeSettingsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => subframe.Height), fastModeSettingsEnabled);
            AddListen(camera.Status, OnCameraStatusChanged);
        }

        private void OnCameraStatusChanged()
        {
            // This is recomputed only when Status changes. LiveStream with Fast while exposing
            // gives false; the same mode back at Standby, or any other mode or speed, gives true.
            if (camera.ExposureMode.Value == CameraExposureMode.LiveStream && camera.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast && camera.Status.Value != CameraStatus.Standby)
            {
                fastModeSettingsEnabled.Value = false;
            } else
            {
                fastModeSettingsEnabled.Value = true;
            }
        }

        //Properties
        public SettingsEditor Settings { get; private set; }
        public ISmartAction SetFullFrame { get; private set; }

    }
}
