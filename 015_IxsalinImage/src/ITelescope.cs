/*
 * Guider control with an added action for choosing a telescope.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITelescope : IGuiderControl
    {
        ISmartAction ChooseTelescope { get; }
    }
}
