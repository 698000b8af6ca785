/*
 * Backs a "Save Image" dialog: the image saver's Save and OpenFolderInFileExplorer actions are
 * exposed as they are, and a SettingsEditor built over the same saver lets the dialog edit its
 * settings.
 */
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class ImageSaverVM : IxsalinDialogVM
    {
        public ISmartAction OpenFolderInFileExplorer { get; private set; }
        public ISmartAction Save { get; private set; }
        public SettingsEditor Settings { get; private set; }

        public ImageSaverVM(IImageSaver imageSaver)
            : base("Save Image")
        {
            Save = imageSaver.Save;
            this.Settings = new SettingsEditor(imageSaver, true, null);
            OpenFolderInFileExplorer = imageSaver.OpenFolderInFileExplorer;
        }
    }
}
