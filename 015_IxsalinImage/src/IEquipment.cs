/*
 * Gives access to the main and guide imagers.
 */
namespace Ixsalin.Image
{
    public interface IEquipment
    {
        IImager MainImager { get; }
        IImager GuideImager { get; }
    }
}
