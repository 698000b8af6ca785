/*
 * Provides one shared placeholder amp control whose toggle carries only an "Off" label and no
 * actions.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class AmpControlEmpty : IAmpControl
    {
        private static IAmpControl empty = new AmpControlEmpty();
        public static IAmpControl Empty { get { return empty; } }

        public AmpControlEmpty()
        {
            OnOffAmp = new SmartToggle("Off");
        }

        public ISmartToggle OnOffAmp { get; private set; }
    }
}
