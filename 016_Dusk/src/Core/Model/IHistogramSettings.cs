/*
 * Read-only access to the settable X and Y axis types of one histogram.
 */
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    public interface IHistogramSettings
    {

        Ixsalin.Core.ISetableSmartHandler<HistogramAxisType> XAxisType { get; }
        Ixsalin.Core.ISetableSmartHandler<HistogramAxisType> YAxisType { get; }

    }
}
