/*
 * Provides an IExternalTriggerControl for when no trigger is available. HasExternalTrigger always
 * reports false, and the toggle is built from a label alone with no arm or disarm actions
 * attached. A shared instance is reachable through App.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalTriggerControlEmpty : IExternalTriggerControl
    {
        private static IExternalTriggerControl app = new ExternalTriggerControlEmpty();


        public static IExternalTriggerControl App
        {
            get { return app; }
        }

       public ExternalTriggerControlEmpty()
        {
            ExternalTriggerArmed = new SmartToggle("Trigger always off");
       }

        public ISmartHandler<bool> HasExternalTrigger
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartToggle ExternalTriggerArmed
        {
            get;
            private set;
        }
    }
}
