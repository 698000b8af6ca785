using Ixsalin.Core;
using A = Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DORVILIACameraColumnRepair
    {
    }
}
