/*
 * Takes the camera manager's two mock-guider handlers and registers a fixed-name settings file
 * under settingsDir.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    public class DuskHiddenSettings: BaseListener, IDuskHiddenSettings
    {
        public DuskHiddenSettings(string settingsDir, IDeviceManagerCamera deviceManagerCamera)
        {
            this.AllowMockGuideCamera = deviceManagerCamera.AllowMockGuider;
            this.MockGuideCameraImageFile = deviceManagerCamera.MockCameraImage;
            // Registered after both handlers are set, so settingsDir alone decides where
            // DuskHiddenSettings.txt lives.
            this.AddSaveFile(System.IO.Path.Combine(settingsDir, "DuskHiddenSettings.txt"), true);
        }

        public ISetableSmartHandler<bool> AllowMockGuideCamera { get; }

        public ISetableSmartHandler<string> MockGuideCameraImageFile { get; }
    }
}
