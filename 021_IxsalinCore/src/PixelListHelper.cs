/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace Ixsalin.Core
{
    class PixelListHelper
    {
        public PixelListHelper()
        {
        }
    }
}
