/*
 * Takes a performer list and runs its work through a single Perform call.
 */
namespace Ixsalin.Image
{
    public interface IPixelSetterThreadManager
    {
        void Perform(IPixelSetterPerformerList infoList);
    }
}
