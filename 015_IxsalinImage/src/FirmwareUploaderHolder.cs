/*
 * Forwards uploads to a replaceable inner uploader. CanUploadFirmware always returns the same
 * holder object, and Set only redirects it to the new uploader's handler or clears it, so callers
 * can keep that object across changes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FirmwareUploaderHolder : IFirmwareUploader
    {
        private IFirmwareUploader firmwareUploader;
        private SmartHandlerHolder<bool> canUploadFirmware;

        public FirmwareUploaderHolder()
        {
            // It reports false until an uploader is set.
            this.canUploadFirmware = new SmartHandlerHolder<bool>(false);
        }

        /// <summary>
        /// Clear the IFirmwareUploader
        /// </summary>
        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Set the IFirmwareUploader
        /// </summary>
        /// <param name="value"></param>
        public void Set(IFirmwareUploader value)
        {
            this.firmwareUploader = value;
            if (value == null)
            {
                canUploadFirmware.Clear();
            }
            else
            {
                // The holder takes the inner uploader's handler rather than a copied value, so
                // later changes in that uploader show through.
                canUploadFirmware.SetHandler(value.CanUploadFirmware);
            }
        }

        /// <inheritdocs />
        public bool UploadFirmware(string file, out ArtemisError error)
        {
            if (firmwareUploader == null)
            {
                // With no inner uploader this behaves like FirmwareUploaderEmpty and returns
                // NotImplemented.
                error = ArtemisError.NotImplemented;
                return false;
            }
            return firmwareUploader.UploadFirmware(file, out error);
        }

        /// <inheritdocs />
        public bool UploadFirmware(byte[] data, out ArtemisError error)
        {
            if (firmwareUploader == null)
            {
                error = ArtemisError.NotImplemented;
                return false;
            }
            return firmwareUploader.UploadFirmware(data, out error);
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
