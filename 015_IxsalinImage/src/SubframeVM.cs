using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class SubframeVM : VMBaseCore
    {
        public SubframeVM(ISubframe subframe)
            : base()
        {
            this.Settings = new SettingsEditor(subframe, true);
            this.SetFullFrame = subframe.SetFullFrame;
            //note: we cannot directly set the width and height since
            //to do the bounds checking of x and y we need to use Subframe
        }

        public SettingsEditor Settings { get; private set; }
        public ISmartAction SetFullFrame { get; private set; }
        
    }
}
