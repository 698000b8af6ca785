/*
 * View model that shows the given image viewer settings through a SettingsEditor built in the
 * constructor, passing null to the base constructor.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class ImageViewerSettingsVM : VMBaseCore, IImageViewerSettingsVM
    {
        public ImageViewerSettingsVM(IImageViewerSettings settings)
            : base(null)
        {
            this.Settings = new SettingsEditor(settings, true, null);
        }


        public SettingsEditor Settings { get; private set; }
    }
}
