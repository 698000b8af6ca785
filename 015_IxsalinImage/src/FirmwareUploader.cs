/*
 * Uploads firmware to one camera through an IArtemisDLL. SetHandle stores the camera handle and
 * asks the DLL whether that camera accepts firmware, publishing the answer through the
 * CanUploadFirmware handler. Until a non-zero handle is set and that answer is true, both upload
 * overloads fail with NoCamera; otherwise they pass through to the DLL.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FirmwareUploader : IFirmwareUploader
    {
        private IntPtr handle;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> canUploadFirmware;

        public FirmwareUploader(IArtemisDLL artemisDLL)
        {
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            canUploadFirmware = new SmartHandler<bool>(false);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            // The capability is queried again on every SetHandle call, so the handler follows
            // whichever camera is current.
            this.canUploadFirmware.Value = artemisDLL.CanUploadFirmware(handle);
        }
        
        /// <inheritdocs />
        public bool UploadFirmware(string file, out ArtemisError error)
        {
            if (handle == IntPtr.Zero)
            {
                error = ArtemisError.NoCamera;
                return false;
            }
            // A camera that cannot take firmware is reported with the same NoCamera error as a
            // missing handle.
            if (!canUploadFirmware.Value)
            {
                error = ArtemisError.NoCamera;
                return false;
            }
            return artemisDLL.UploadFirmware(handle, file, out error);
        }

        /// <inheritdocs />
        public bool UploadFirmware(byte[] data, out ArtemisError error)
        {
            if (handle == IntPtr.Zero || !canUploadFirmware.Value)
            {
                error = ArtemisError.NoCamera;
                return false;
            }
            return artemisDLL.UploadFirmware(handle, data, out error);
        }

        /// <inheritdocs />
        public ISmartHandler<bool> CanUploadFirmware
        {
            get
            {
                return canUploadFirmware;
            }
        }
    }
}
