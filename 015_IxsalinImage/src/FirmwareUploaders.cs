/*
 * Holds a shared FirmwareUploaderEmpty instance, a separate object from
 * FirmwareUploaderEmpty.Empty.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class FirmwareUploaders
    {
        private static IFirmwareUploader empty = new FirmwareUploaderEmpty();

        public static IFirmwareUploader Empty
        {
            get
            {
                return empty;
            }
        }
    }
}
