/*
 * Keeps one fixed toggle that consumers can hold on to, while Set swaps in the OnOffAmp of
 * whichever amp control is current. Clear, or Set with null, detaches the current control.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AmpControlHolder : IAmpControl
    {
        private SmartToggleHolder onOffAmp;
        public AmpControlHolder()
        {
            onOffAmp = new SmartToggleHolder();
        }

        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// A null argument is handled like Clear, so callers can pass whatever control they have
        /// without checking it first.
        /// </summary>
        public void Set(IAmpControl ampControl)
        {
            if (ampControl == null)
            {
                onOffAmp.Clear();
            }
            else
            {
                onOffAmp.Set(ampControl.OnOffAmp);
            }
        }

        public ISmartToggle OnOffAmp { get { return onOffAmp; } }
    }
}
