/*
 * Creates the ASCOM focuser manager and the guider control manager. Each new object is registered
 * through the inherited AddChild, and the method returns what AddChild gives back.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Factory to make all ASCOM components.
    /// </summary>
    public class ComponentFactoryWPF : BaseListener, IComponentFactory
    {
        /// <summary>
        /// Creates the focuser.
        /// </summary>
        /// <param name="timingHelper">Timer  helper.</param>
        /// <param name="settingsDir">Sensor settings directory.</param>
        public IFocuserManager CreateFocuserManager(ITimingHelper timingHelper, string settingsDir)
        {
            return AddChild(new ASCOMFocuserManager(timingHelper, settingsDir));
        }

        /// <summary>
        /// Creates the the guider control.
        /// </summary>
        /// <param name="timingHelper">Timer helper.</param>
        /// <param name="settingsDir">Sensor settings directory.</param>
        public IGuiderControlManager CreateGuiderControlManager(ITimingHelper timingHelper, ICamera2 camera, string settingsDir)
        {
            // The ASCOMTelescope is built and registered first, then handed with the camera to
            // GuiderControlManager, which is registered as well; both receive the same
            // settingsDir.
            return AddChild(new GuiderControlManager(settingsDir, camera, AddChild(new ASCOMTelescope(timingHelper, settingsDir))));
        }
    }
}
