/*
 * Holds a single Resize action, created with both constructor arguments null and fixed after
 * construction.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageControlActions : IImageControlActions
    {
        public ImageControlActions()
        {
            Resize = new SmartAction(null, null);
        }

        public ISmartAction Resize
        {
            get;
            private set;
        }
    }
}
