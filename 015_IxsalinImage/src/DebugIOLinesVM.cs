/*
 * Wraps the four debug I/O lines from a camera's specific options in one DebugIOLineVM each. They
 * are titled DebugLine0 to DebugLine3, so a view can bind to each line by property.
 */
namespace Ixsalin.Image
{
    public class DebugIOLinesVM : Ixsalin.Core.VMBaseCore
    {
        public DebugIOLinesVM(ICameraSpecificOptions options)
            : base(null)
        {
            IOLine0 = new DebugIOLineVM("DebugLine0", options.DebugIOLine0);
            IOLine1 = new DebugIOLineVM("DebugLine1", options.DebugIOLine1);
            IOLine2 = new DebugIOLineVM("DebugLine2", options.DebugIOLine2);
            IOLine3 = new DebugIOLineVM("DebugLine3", options.DebugIOLine3);
        }

        public DebugIOLineVM IOLine0 { get; private set; }
        public DebugIOLineVM IOLine1 { get; private set; }
        public DebugIOLineVM IOLine2 { get; private set; }
        public DebugIOLineVM IOLine3 { get; private set; }
    }
}
