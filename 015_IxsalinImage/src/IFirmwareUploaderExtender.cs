/*
 * Extension overloads that drop the bool result of an upload and return only the error from the
 * out parameter, so the outcome is read from the error code alone.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IFirmwareUploaderExtender
    {
        public static ArtemisError UploadFirmware(this IFirmwareUploader uploader, string file)
        {
            ArtemisError err;
            // The bool result is discarded, and err holds whatever the uploader set, on success or
            // failure.
            uploader.UploadFirmware(file, out err);
            return err;
        }

        public static ArtemisError UploadFirmware(this IFirmwareUploader uploader, byte[] data)
        {
            ArtemisError err;
            uploader.UploadFirmware(data, out err);
            return err;
        }
    }
}
