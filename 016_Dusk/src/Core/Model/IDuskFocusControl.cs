/*
 * Exposes a focuser and an auto focuser, both read-only.
 */
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    public interface IDuskFocusControl
    {
        IFocuser Focuser { get; }
        IAutoFocuser AutoFocuser { get; }
    }
}
