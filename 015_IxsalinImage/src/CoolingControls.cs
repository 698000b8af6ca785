/*
 * Shares one CoolingControlEmpty instance, created at type initialisation, through the Empty
 * property.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class CoolingControls
    {
        public static ICoolingControl Empty
        {
            get
            {
                return empty;
            }
        }

        private static ICoolingControl empty = new CoolingControlEmpty();
    }
}
