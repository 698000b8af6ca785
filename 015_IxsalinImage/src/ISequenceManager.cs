/*
 * Sequence manager that is itself an array of sequences, with add, delete-selected and selection
 * members.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequenceManager : IArray<ISequence>
    {
        ISequence Sequence { get; }
        ISmartAction AddSequence { get; }
        ISmartAction DeleteSelectedSequence { get; }
        ISetableSmartHandler<ISequence> SelectedSequence { get; }
    }
}
