/*
 * Pairs a focuser with an AutoFocuser that is built around that same focuser and the given camera.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    public class DuskFocusControl : BaseListener, IDuskFocusControl
    {
        public DuskFocusControl(IFocuser focuser, ITimingHelper timing, IOSHelperImage osHelper, IIxsalinMemoryMappedFileFactory mmfFactory, string dataDir, ICamera2 camera)
        {
            this.Focuser = focuser;
            // Reads this.Focuser, so the assignment above must come first; both properties then
            // refer to one focuser.
            this.AutoFocuser = new AutoFocuser(timing, dataDir, this.Focuser, camera, mmfFactory);
        }

        public IFocuser Focuser { get; }

        public IAutoFocuser AutoFocuser { get; }
    }

}
