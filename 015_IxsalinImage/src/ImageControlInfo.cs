/*
 * Exposes an image control's size as a smart handler that starts from a default IxsalinSize.
 * SetSize replaces the handler's Value; the handler object itself never changes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageControlInfo : IImageControlInfoEditor, IImageControlInfo
    {
        private SmartHandler<IxsalinSize> size;

        public ImageControlInfo()
        {
            size = new SmartHandler<IxsalinSize>(new IxsalinSize());
        }

        public void SetSize(IxsalinSize size)
        {
            this.size.Value = size;
        }

        public ISmartHandler<IxsalinSize> Size
        {
            get { return size; }
        }
    }
}
