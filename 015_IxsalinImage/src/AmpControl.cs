/*
 * Switches the camera amplifier on and off through the DLL's Amplifier call, using a device handle
 * stored by SetHandle. Until SetHandle runs, the toggle passes IntPtr.Zero as the handle.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AmpControl : IAmpControl
    {
        /// <summary>
        /// This static flag is shared by every AmpControl. When it is set, each SetHandle call
        /// switches the amplifier on straight away.
        /// </summary>
        public static bool TurnAmpOnWhenConnected;

        private IntPtr handle;
        private IArtemisDLL dll;
        public AmpControl(IArtemisDLL dll)
        {
            this.dll = dll;
            handle = IntPtr.Zero;
            OnOffAmp = new SmartToggle(() => AmpOn(), "Switch Amp On", () => AmpOff(), "Switch Amp Off");
        }

        private void AmpOn()
        {
            this.dll.Amplifier(handle, true);
        }
        private void AmpOff()
        {
            this.dll.Amplifier(handle, false);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;

            // The amplifier is switched on through the toggle rather than by calling AmpOn
            // directly, so the toggle's own state follows.
            if (TurnAmpOnWhenConnected)
            {
                OnOffAmp.DoOn();
            }
        }

        public ISmartToggle OnOffAmp { get; private set; }
    }
}
