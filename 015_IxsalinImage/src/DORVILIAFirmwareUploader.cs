/*
 * Firmware upload is unsupported here: reading CanUploadFirmware or calling either UploadFirmware
 * overload throws NotSupportedException, so callers must not use this uploader.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public class DORVILIAFirmwareUploader : IFirmwareUploader
    {
        public ISmartHandler<bool> CanUploadFirmware
        {
            get { throw new System.NotSupportedException(); }
        }

        public bool UploadFirmware(string file, out ArtemisError error)
        {
            throw new System.NotSupportedException();
        }

        public bool UploadFirmware(byte[] data, out ArtemisError error)
        {
            throw new System.NotSupportedException();
        }
    }
}
