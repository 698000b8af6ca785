/*
 * Declares an empty class with no members and no behaviour.
 */
namespace Ixsalin.Image
{
    public class DORVILIACameraHotPixels
    {
    }
}
