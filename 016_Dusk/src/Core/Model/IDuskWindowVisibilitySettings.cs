/*
 * One settable visibility flag per application window; each property has a setter so a whole
 * handler can be swapped.
 */
using Ixsalin.Core;

namespace Dusk.Core.Model
{
    public interface IDuskWindowVisibilitySettings
    {
        ISetableSmartHandler<bool> About { get; set; }
        ISetableSmartHandler<bool> Advanced { get; set; }
        ISetableSmartHandler<bool> Camera { get; set; }
        ISetableSmartHandler<bool> Display { get; set; }
        ISetableSmartHandler<bool> GuideDisplay { get; set; }
        ISetableSmartHandler<bool> Guide { get; set; }        
        ISetableSmartHandler<bool> Save { get; set; }
    }
}
