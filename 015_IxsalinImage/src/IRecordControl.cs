/*
 * Settable recording flag together with a record directory.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IRecordControl
    {
        ISetableSmartHandler<bool> IsRecording { get; }
        IIxsalinDirectory RecordDir { get; }
    }
}
