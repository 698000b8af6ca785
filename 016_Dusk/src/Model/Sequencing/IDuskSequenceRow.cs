/*
 * One sequence row: a fixed ID and filename, an on flag, range-controlled binning, exposure and
 * filter wheel values, and a script.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
    public interface IDuskSequenceRow
    {
        int ID { get; }
        string Filename { get; }
        ISetableSmartHandler<bool> On { get; }
        IRangeValueControl Binning { get; }
        IRangeValueControl ExposureTime { get; }        
        RangeValueControlLinearMinMax FilterWheel { get; }
        string Script { get; }
    }
}
