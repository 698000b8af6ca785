/*
 * Declares an empty class with no members and no behaviour.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraColumnRepair
    {
    }
}
