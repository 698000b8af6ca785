/*
 * A preview control that reports no preview: HasPreview is always false and Preview is an
 * unconnected handler. App gives one shared instance.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PreviewControlEmpty : IPreviewModeControl
    {
        static IPreviewModeControl app = new PreviewControlEmpty();
        public static IPreviewModeControl App
        {
            get { return app; }
        }

        public PreviewControlEmpty()
        {
            Preview = new SmartHandler<bool>();
        }

        public ISmartHandler<bool> HasPreview
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<bool> Preview { get; private set; }
    }
}
