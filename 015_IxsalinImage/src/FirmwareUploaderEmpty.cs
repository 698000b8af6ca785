/*
 * A do-nothing uploader: both uploads fail with NotImplemented, and CanUploadFirmware always
 * reports false.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FirmwareUploaderEmpty : IFirmwareUploader
    {
        /// <summary>
        /// One shared instance is enough because the class holds no state.
        /// </summary>
        private static IFirmwareUploader empty = new FirmwareUploaderEmpty();

        public static IFirmwareUploader Empty
        {
            get
            {
                return empty;
            }
        }
        public bool UploadFirmware(string file, out ArtemisError error)
        {
            error = ArtemisError.NotImplemented;
            return false;
        }

        public bool UploadFirmware(byte[] data, out ArtemisError error)
        {
            error = ArtemisError.NotImplemented;
            return false;
        }

        public ISmartHandler<bool> CanUploadFirmware
        {
            get
            {
                return SmartHandler.AlwaysFalse;
            }
        }
    }
}
