/*
 * Exposes an arm/disarm toggle and a has-trigger flag for one camera's external trigger. The
 * constructor starts with a zero handle and the flag set to false. SetHandle must be called with
 * the camera handle before the toggle does anything useful, because both toggle actions pass the
 * stored handle to ArtemisDLLWrapper.TriggeredExposure.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalTriggerControl : BaseListener, IExternalTriggerControl
    {
        private IArtemisDLL dll;
        private IntPtr handle;

        public ExternalTriggerControl(IArtemisDLL dll)
        {
            this.dll = dll;
            hasExternalTrigger = new SmartHandler<bool>(false);
            // Each action is paired with its label: the arm side calls TriggeredExposure with
            // true, and the disarm side calls it with false.
            externalTriggerArmed = new SmartToggle(
                new SmartAction(ArmExternalTrigger),"Arm Trigger",
                new SmartAction(DisarmExternalTrigger), "Disarm Trigger");
            handle = IntPtr.Zero;
        }


        /// <summary>
        /// Replaces the handle used by later arm and disarm calls, and publishes through
        /// HasExternalTrigger whether this camera supports an external trigger.
        /// </summary>
        public void SetHandle(IntPtr handle, bool hasExternalTrigger)
        {
            this.handle = handle;
            this.hasExternalTrigger.Value = hasExternalTrigger;
        }


        private void ArmExternalTrigger()
        {
            ArtemisDLLWrapper.TriggeredExposure(handle, true);
        }

        private void DisarmExternalTrigger()
        {
            ArtemisDLLWrapper.TriggeredExposure(handle, false);
        }

        private SmartToggle externalTriggerArmed;
        public ISmartToggle ExternalTriggerArmed
        {
            get { return externalTriggerArmed; }
        }

        private SmartHandler<bool> hasExternalTrigger;
        public ISmartHandler<bool> HasExternalTrigger
        {
            get { return hasExternalTrigger; }
        }
    }
}
