/*
 * Minimal contract for a connected wheel: read or move the position, list the filters, disconnect.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace FilterWheelDriver.Core.Model
{
    public interface IASCOMFilterWheel
    {
        short Position { get; set; }        
        IFilters Filters { get; }
        void Disconnect();
    }
}
