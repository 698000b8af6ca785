/*
 * Holds the array of pixel setter performers that is handed to the thread manager.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelSetterPerformerList
    {
        IArray<IPixelSetterPerformer> Performers { get; }
    }
}
