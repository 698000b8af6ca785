// Stand-in for the ASCOM platform (not a rebuild): own minimal astronomy helper. The suite only
// creates and disposes it.
using System;

namespace ASCOM.Astrometry.AstroUtils
{
    public class AstroUtils : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
